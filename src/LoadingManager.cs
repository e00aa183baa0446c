using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads the game's data managers. Each manager registers itself in its constructor through
/// <see cref="Add"/>; <see cref="LoadAll"/> then runs every manager's Load coroutine at once (a
/// manager that depends on another waits inside its own Load) and <see cref="IsLoaded"/> turns
/// true when all of them have loaded.
/// </summary>
public class LoadingManager : Singleton<LoadingManager>
{
	private List<IDataManager> dataManagers = new List<IDataManager>();
	private List<IDataManager> finishedManagers = new List<IDataManager>();
	private bool loadStarted;

	/// <summary>
	/// The registered managers, in the order they were added.
	/// </summary>
	public List<IDataManager> DataManagers
	{
		get { return dataManagers; }
	}

	/// <summary>
	/// True once LoadAll has run and every registered manager's Load has finished with the
	/// manager loaded.
	/// </summary>
	public bool IsLoaded
	{
		get
		{
			if (!loadStarted)
				return false;
			foreach (IDataManager manager in dataManagers)
			{
				if (!manager.IsLoaded || !finishedManagers.Contains(manager))
					return false;
			}
			return true;
		}
	}

	/// <summary>
	/// Registers a manager; one added after LoadAll starts loading at once.
	/// </summary>
	public void Add(IDataManager manager)
	{
		if (dataManagers.Contains(manager))
			return;

		dataManagers.Add(manager);
		if (loadStarted)
		{
			StartCoroutine(LoadManager(manager));
		}
	}

	/// <summary>
	/// Starts loading every registered manager, and logs once all have loaded.
	/// </summary>
	public void LoadAll()
	{
		loadStarted = true;
		finishedManagers.Clear();
		foreach (IDataManager manager in dataManagers.ToArray())
		{
			StartCoroutine(LoadManager(manager));
		}
	}

	private IEnumerator LoadManager(IDataManager manager)
	{
		yield return StartCoroutine(manager.Load());

		if (!manager.IsLoaded)
		{
			Debug.LogError("LoadingManager: " + manager.GetType().Name + " failed to load " + manager.FilePath);
			yield break;
		}

		finishedManagers.Add(manager);
		Debug.Log("LoadingManager: loaded " + manager.GetType().Name + " from " + manager.FilePath);
		if (IsLoaded)
		{
			Debug.Log("LoadingManager: all " + dataManagers.Count + " data managers loaded");
		}
	}

	/// <summary>
	/// Unloads every manager's data. With removeManagers the managers are forgotten too, so the
	/// next start registers new ones.
	/// </summary>
	public void UnloadAll(bool removeManagers)
	{
		StopAllCoroutines();
		foreach (IDataManager manager in dataManagers)
		{
			manager.Unload();
		}
		loadStarted = false;
		finishedManagers.Clear();

		if (removeManagers)
		{
			dataManagers.Clear();
		}
	}
}

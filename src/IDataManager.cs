using System;
using System.Collections;

/// <summary>
/// A table of game data that the <see cref="LoadingManager"/> loads from its file at start.
/// </summary>
public interface IDataManager
{
	/// <summary>
	/// The data file, relative to StreamingAssets.
	/// </summary>
	string FilePath { get; }

	/// <summary>
	/// True once the rows are read; managers that depend on this one wait for it.
	/// </summary>
	bool IsLoaded { get; }

	/// <summary>
	/// Reads the file; a coroutine, run by the <see cref="LoadingManager"/>.
	/// </summary>
	IEnumerator Load();

	/// <summary>
	/// Drops the rows; Load reads them again.
	/// </summary>
	void Unload();
}

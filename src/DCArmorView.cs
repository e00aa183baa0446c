/*
 * Swaps an armor model on a skinned character through the State property. Equipping spawns the
 * armor prefab under the main animator and rebinds the armor mesh to the character's bones by
 * name. Unequipping destroys the armor. Destroying plays an optional effect at the armor's
 * position and then removes it. Setting State to its current value does nothing.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Dino City/Misc/Armor View")]
public class DCArmorView : MonoBehaviour
{
	public enum ArmorState
	{
		Unequipped,
		Equipped,
		Destroyed
	}

	public Animator mainAnimator;
	public SkinnedMeshRenderer mainSkin;
	public GameObject armorPrefab;
	public GameObject destroyEffect;

	/// <summary>
	/// The spawned armor copy; it is non-null only while equipped with all three references set.
	/// </summary>
	protected GameObject armorInstance;
	private ArmorState _state;

	public ArmorState State
	{
		get
		{
			return _state;
		}
		set
		{
			if (_state != value)
			{
				// The new state is stored even if the branch below does nothing; for example,
				// Equipped with no prefab leaves armorInstance null.
				_state = value;

				switch (_state)
				{
					case ArmorState.Unequipped:
						if (armorInstance != null)
						{
							UnityEngine.Object.Destroy(armorInstance);
							armorInstance = null;
						}
						break;
					case ArmorState.Equipped:
						if (mainAnimator != null && mainSkin != null && armorPrefab != null)
						{
							armorInstance = UnityUtils.InstantiateAsChild(armorPrefab, mainAnimator.transform.gameObject);

							Animator armorAnimator = armorInstance.GetComponentInChildren<Animator>();
							SkinnedMeshRenderer armorSkin = armorInstance.GetComponentInChildren<SkinnedMeshRenderer>();

							// When an animator's transform hierarchy has been optimized away,
							// optimizing and then deoptimizing leaves the bone Transforms in
							// place, so they can be matched by name below.
							if (!mainAnimator.hasTransformHierarchy)
							{
								AnimatorUtility.OptimizeTransformHierarchy(mainAnimator.gameObject, null);
								AnimatorUtility.DeoptimizeTransformHierarchy(mainAnimator.gameObject);
							}
							if (!armorAnimator.hasTransformHierarchy)
							{
								AnimatorUtility.OptimizeTransformHierarchy(armorAnimator.gameObject, null);
								AnimatorUtility.DeoptimizeTransformHierarchy(armorAnimator.gameObject);
							}

							// Build up mesh skeleton bone map structure.
							Transform[] mainBones = mainSkin.bones;
							Dictionary<string, Transform> mainBoneDict = new Dictionary<string, Transform>();

							// Load paired skinned mesh bone dictionary structure.
							foreach (Transform mainBone in mainBones)
							{
								// Add throws if two main bones share a name.
								mainBoneDict.Add(mainBone.name, mainBone);
							}

							// Assign armor bones to main bone object from main mesh skeleton.
							Transform[] armorBones = armorSkin.bones;
							for (int i = 0; i < armorBones.Length; i++)
							{
								Transform armorBone;
								// Each armor bone is replaced by the main bone with the same name,
								// so the armor deforms with the character's skeleton. Armor bones
								// with no match keep their own Transform.
								if (mainBoneDict.TryGetValue(armorBones[i].name, out armorBone))
								{
									armorBones[i] = armorBone;
								}
								else
								{
									Debug.LogError(string.Format("Could not find '{0}' in '{1}' bone hierarchy. Can't finish mapping armor to main bone structure.",
											armorBones[i].name,
											gameObject.name));
								}
							}
							// Finish mapping up the armor skinned mesh to the main bone struct.
							armorSkin.bones = armorBones;
						}
						break;
					case ArmorState.Destroyed:
						if (destroyEffect != null)
						{
							// The effect is parented to the world root rather than to the armor,
							// so it outlives the armor destroyed below.
							GameObject fx = UnityUtils.InstantiateAsChild(destroyEffect, CGlobals.World_Root);
							Vector3 position;
							if (armorInstance != null)
							{
								Renderer armorRenderer = armorInstance.GetComponentInChildren<Renderer>();
								position = armorRenderer.bounds.center;
							}
							else
							{
								// With no armor spawned, the effect is placed at the center of
								// this object's combined render bounds.
								position = UnityUtils.CalculateTotalRenderBounds(this.gameObject).center;
							}
							fx.transform.position = position;
							fx.transform.rotation = this.gameObject.transform.rotation;
						}
						if (armorInstance != null)
						{
							UnityEngine.Object.Destroy(armorInstance);
							armorInstance = null;
						}
						break;
				}
			}
		}
	}
}

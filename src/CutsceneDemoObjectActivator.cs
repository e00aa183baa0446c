/// <summary>
/// Activates objects during a cutscene based on the last selected opponent
/// </summary>
using System;
using UnityEngine;

[AddComponentMenu("Dino City/Cutscene/Objects/Demo Object Activator")]
public class CutsceneDemoObjectActivator : CutsceneObject {
	
	public ActivateGroup[] groups;
	
	/// <summary>
	/// Clears every group first, then turns on the objects of a group whose mapDisplayName exactly
	/// matches the last selected opponent's PlayerDisplayName. With no manager, no groups, no
	/// opponent or no match, everything stays off.
	/// </summary>
	public void UpdateWithCurrentMap(){
		DeactivateAll();
		
		//Get the last selected opponent
		if(DCGameManager.Instance != null && groups != null && groups.Length > 0){
			DCOpponentData data = DCGameManager.Instance.Player.OpponentManager.LastSelectedOpponent;
			if(data != null){
				ActivateGroup activate = null;
				
				//Find groups to activate
				for(int i = 0; i < groups.Length; i++){
					// The comparison is exact and case-sensitive, and when names repeat only the
					// first matching group is used.
					if(data.PlayerDisplayName.Equals(groups[i].mapDisplayName)){
						activate = groups[i];
						break;
					}
				}
				
				//Set Active
				if(activate != null){
					for(int i = 0; i < activate.objects.Length; i++){
						// Null slots in the objects array are skipped, both here and when
						// deactivating.
						if(activate.objects[i] != null){
							activate.objects[i].SetActive(true);
						}
					}
				}
			}
		}
	}
	
	public void DeactivateAll(){
		if(groups != null && groups.Length > 0){
			//Deactivate all objects
			int lenGroup = groups.Length;
			for(int indexGroup = 0; indexGroup < lenGroup; indexGroup++){
				ActivateGroup group = groups[indexGroup];
				int lenObj = group.objects.Length;
				for(int i = 0; i < lenObj; i++){
					if(group.objects[i] != null){
						group.objects[i].SetActive(false);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Pairs a display name with the objects shown when that name matches the last selected
	/// opponent.
	/// </summary>
	[Serializable] public class ActivateGroup{
		public string mapDisplayName;
		public GameObject[] objects;
	}
}

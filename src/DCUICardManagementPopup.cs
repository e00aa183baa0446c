/*
 * Holds a background sprite, a button table and a plain enabled flag that starts false.
 */
using UnityEngine;

public class DCUICardManagementPopup : MonoBehaviour 
{
	public UISprite backgroundSprite;
	public UITable buttonTable;	
	
	private bool isEnabled = false;
	
 	public bool IsEnabled
	{
	 get
	  { 
		  return isEnabled;
	  }
	 
	 set
	  {
		  isEnabled = value;
	  }
	}
}

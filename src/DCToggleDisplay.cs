/// <summary>
/// Static switches that hide UI by deactivating the camera that renders a named layer, plus one
/// switch that forwards to the blocked deployment area view. Each setter acts only when the value
/// changes. Hiding looks the camera up through NGUITools.FindCameraForLayer and keeps it, so
/// showing reactivates that same object and then drops the reference. Showing with no stored camera
/// only flips the flag. The blocked-area setter needs the view to be a DCBlockedAreaTileView,
/// otherwise the as cast yields null.
/// </summary>
public class DCToggleDisplay {
	static bool mIsBlockedDeploymentHidden = false;
	static bool mIsUIHidden = false;
	static UnityEngine.Camera mCamUI;
	static bool mIsUIWorldHidden = false;
	static UnityEngine.Camera mCamUIWorld;

	public const string uiLayer = "CEngine - UI 2D";
	public const string uiWorldLayer = "CEngine - UI World";

	public static bool isBlockedDeploymentHidden
	{
		get{ return mIsBlockedDeploymentHidden; }
		set
		{
			if(mIsBlockedDeploymentHidden != value)
			{
				mIsBlockedDeploymentHidden = value;

				DCBlockedAreaTileView view = DCGameManager.Instance.ViewState.BlockedDeploymentAreaView as DCBlockedAreaTileView;
				view.isHidden = mIsBlockedDeploymentHidden;
			}
		}
	}

	public static bool isUIHidden
	{
		get{ return mIsUIHidden; }
		set
		{
			if(mIsUIHidden != value)
			{
				mIsUIHidden = value;
				if(mIsUIHidden)
				{
					mCamUI = GetCamera(uiLayer);
					mCamUI.gameObject.SetActive(false);
				}
				else
				{
					if(mCamUI)
					{
						mCamUI.gameObject.SetActive(true);
						mCamUI = null;
					}
				}
			}
		}
	}

	public static bool isUIWorldHidden
	{
		get{ return mIsUIWorldHidden; }
		set
		{
			if(mIsUIWorldHidden != value)
			{
				mIsUIWorldHidden = value;
				if(mIsUIWorldHidden)
				{
					mCamUIWorld = GetCamera(uiWorldLayer);
					mCamUIWorld.gameObject.SetActive(false);
				}
				else
				{
					if(mCamUIWorld)
					{
						mCamUIWorld.gameObject.SetActive(true);
						mCamUIWorld = null;
					}
				}
			}
		}
	}

	static UnityEngine.Camera GetCamera(string layerName)
	{
		int layer = UnityEngine.LayerMask.NameToLayer(layerName);
		UnityEngine.Camera cam = NGUITools.FindCameraForLayer(layer);
		return cam;
	}
}

/*
 * Moves the active game camera's root transform during a cutscene, either by tracking a path
 * transform each frame while an animation clip plays, or by damping toward a fixed point.
 * SetCurrentCamera(true) has to come first: it stores the active camera and locks its control, and
 * every follow coroutine reads that stored camera's root. Only one follow coroutine is kept at a
 * time. Stop cancels it and halts the path animation, and it runs before each new follow and when
 * the component is disabled. The snap choice is a stored flag that the next clip follow reads.
 */
using UnityEngine;
using System.Collections;

public class CutsceneCameraFollow : MonoBehaviour{
	[Header("Path")]
	public Animation pathAnim;
	public Transform pathFollow;
	
	[Header("Motion")]
	public float followTime = 0.3f;
	public float followRotate = 60.0f;
	
	private Coroutine mFollowRout;
	private bool mFollowAnimationSnap;
	private DCCamera mCurCamera;
	
	public void SetCurrentCamera(bool isSet){
		if(isSet){
			mCurCamera = DCGameManager.Instance.ActiveCamera;
			mCurCamera.isControlLocked = true;
		}else{
			// Releasing without a stored camera does nothing, so repeated release calls are
			// harmless.
			if(mCurCamera){
				mCurCamera.isControlLocked = false;
				mCurCamera = null;
			}
		}
	}
	
	public void CurrentCameraSetFollowSnap(bool set){
		mFollowAnimationSnap = set;
	}
	
	public void CurrentCameraSetTo(Transform point){
		mCurCamera.Position = point.position;
		mCurCamera.Rotation = point.rotation;
	}
	
	public void CurrentCameraFollow(string clip){
		CurrentCameraFollowStop();
		// The snap flag is read here, so CurrentCameraSetFollowSnap must be called before this to
		// affect the follow.
		FollowAnimation(clip, mFollowAnimationSnap);
	}
	
	public void CurrentCameraFollowStop(){
		Stop();
	}
	
	void FollowAnimation(string clipName, bool snap){
		Stop();
		
		if(!pathAnim)return;
		
		pathAnim.Play(clipName);
		
		mFollowRout = StartCoroutine(DoFollow(snap));
	}
	
	void FollowAt(Vector3 point, Vector3 lookAt, bool isLocal){
		Stop();
		
		mFollowRout = StartCoroutine(DoFollowAt(point, lookAt, isLocal));
	}
	
	void Follow(bool snap){
		Stop();
	
		if(!pathFollow)return;
		
		mFollowRout = StartCoroutine(DoFollow(snap));
	}
	
	void Stop(){
		if(mFollowRout != null){
			StopCoroutine(mFollowRout);
			mFollowRout = null;
		}
		
		if(pathAnim && pathAnim.isPlaying){
			pathAnim.Stop();
		}
	}
	
	void OnDisable(){
		Stop();
	}
	
	IEnumerator DoFollowAt(Vector3 point, Vector3 lookAt, bool isLocal){
		Transform target = mCurCamera.CameraRoot;
		Vector3 curVel = Vector3.zero;
		Vector3 curDirVel = Vector3.zero;
		
		if(isLocal){
			while(true){
				target.localPosition = Vector3.SmoothDamp(target.localPosition, point, ref curVel, followTime);
				// The forward vector is damped as a plain vector, so the view turns along a blend
				// of the old and new directions rather than at a constant angular speed.
				target.forward = Vector3.SmoothDamp(target.forward, lookAt, ref curDirVel, followTime);
				yield return null;
			}
		}else{
			while(true){
				target.position = Vector3.SmoothDamp(target.position, point, ref curVel, followTime);
				target.forward = Vector3.SmoothDamp(target.forward, lookAt, ref curDirVel, followTime);
				yield return null;
			}
		}
	}
	
	IEnumerator DoFollow(bool snap){
		Transform target = mCurCamera.CameraRoot;
		Vector3 curVel = Vector3.zero;
		
		if(snap){
			while(true){
				target.position = pathFollow.position;
				target.forward = pathFollow.forward;
				yield return null;
			}
		}else{
			while(true){
				target.position = Vector3.SmoothDamp(target.position, pathFollow.position, ref curVel, followTime);
				// Turning is capped at followRotate degrees per second, for example 60 at a 0.02 s
				// frame gives at most 1.2 degrees this frame.
				float rotateStep = followRotate * Time.deltaTime;
				target.rotation = Quaternion.RotateTowards(target.rotation, pathFollow.rotation, rotateStep);
				yield return null;
			}
		}
	}
	
}

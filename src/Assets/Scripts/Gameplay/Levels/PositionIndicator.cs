/*
 * Keeps a marker at the screen edge for a parent object that is off screen but within 5 units of
 * the local player along z. When the parent is on screen the marker is hidden. Non-player markers
 * sit where the ray from the camera toward the parent meets the camera bounds, and the arrow turns
 * to point at the parent. Player markers clamp the parent's screen position to the screen.
 * Non-player markers register in LevelMaster.LocalLevelObjects at start, and every marker destroys
 * itself once its parent is gone.
 */
using UnityEngine;

public class PositionIndicator : MonoBehaviour
{
		public Transform _Parent;
		public Color _Color;
		public bool RainbowColor;
		public Renderer _ParentRenderer;
		public bool IsPlayer;
		public Transform Arrow;
		
		Renderer Arrow_Renderer;
		
		private Transform _Transform;
	
		
		void Start ()
		{
				_Transform = transform;
				Arrow_Renderer = Arrow.GetComponent<Renderer>();
				Arrow_Renderer.material.color = _Color;
				// _Parent and Arrow must be assigned before Start runs, since both are
				// dereferenced here.
				gameObject.name = _Parent.gameObject.name + "_PosIndicator";
				
				if(!IsPlayer)
				{
						LevelMaster.LocalLevelObjects.Add(gameObject);
				}
		}
	
		
		void LateUpdate ()
		{
				if(_Parent == null)
				{
						DestroyImmediate(gameObject);
						return;
				}
				
				if(MainNetwork.MyPlayer != null)
				{
						// Parents further than 5 units away on z are skipped, so the marker keeps
						// its last position and scale.
						if(Mathf.Abs(MainNetwork.MyPlayer.position.z-_Parent.position.z) < 5f)
						{
								Vector3 ScreenPos = Cam._Camera.WorldToScreenPoint(_Parent.position);
								if(ScreenPos.x >= 0 && ScreenPos.x <= Screen.width && ScreenPos.y >= 0 && ScreenPos.y <= Screen.height)
								{
										// Parking far above at zero scale hides the marker, and
										// the scale lerps below grow it back from zero when it
										// reappears.
										_Transform.position = Vector3.up*9999f;
										_Transform.localScale = Vector3.zero;
								}
								else
								{
										if(!IsPlayer)
										{
												Vector3 Dir = (_Parent.position-Cam._Transform.position);
												Dir.z = 0;
												Dir = Dir.normalized;
												
												Plane BoundsPlane = new Plane(Vector3.zero, Vector3.up);
												// This is the angle of the screen diagonal above the
												// horizontal. For 1920x1080 it is about 29.4
												// degrees, so directions within 60.6 degrees of up
												// or down pick the top or bottom bound, and the rest
												// pick a side.
												float WindowRatio = Mathf.Atan2(Screen.height, Screen.width)*Mathf.Rad2Deg;
												if(Vector2.Angle(Vector2.up, Dir) <= 90f-WindowRatio)
												{
														// The plane is placed CamBounds.y above the camera,
														// facing back toward it, so the raycast below
														// measures the distance from the camera to that
														// edge.
														BoundsPlane.SetNormalAndPosition(-Vector3.up, Cam._Transform.position+Vector3.up*Cam.CamBounds.y);
												}
												else if(Vector2.Angle(Vector2.down, Dir) <= 90f-WindowRatio)
												{
														BoundsPlane.SetNormalAndPosition(-Vector3.down, Cam._Transform.position+Vector3.down*Cam.CamBounds.y);
												}
												else if(Vector2.Angle(Vector2.right, Dir) <= WindowRatio)
												{
														BoundsPlane.SetNormalAndPosition(-Vector3.right, Cam._Transform.position+Vector3.right*Cam.CamBounds.x);
												}
												else if(Vector2.Angle(Vector2.left, Dir) <= WindowRatio)
												{
														BoundsPlane.SetNormalAndPosition(-Vector3.left, Cam._Transform.position+Vector3.left*Cam.CamBounds.x);
												}
												float HitDist = 0f; BoundsPlane.Raycast(new Ray(Cam._Transform.position, Dir), out HitDist);
												
												// The marker is pulled 2 units in from the edge and
												// moved 25 units along -z.
												_Transform.position = Cam._Transform.position+Dir*(HitDist-2)-Vector3.forward*25;
												_Transform.localScale = Vector3.Lerp(_Transform.localScale, Vector3.one, 3f*Time.deltaTime);
												// Atan2 measures the angle from +x, and subtracting
												// 90 makes the arrow's local up point along Dir. For
												// example, Dir pointing right gives -90.
												Arrow.localEulerAngles = new Vector3(0,0,Mathf.Atan2(Dir.y, Dir.x)*Mathf.Rad2Deg-90f);
												
												if(_ParentRenderer != null)
												{
														Arrow_Renderer.material.color = _ParentRenderer.material.color;
												}
												if(RainbowColor)
												{
														// This runs after the parent-colour copy, so it
														// overrides it. PingPong sweeps the hue over a
														// 4-second cycle, and the result is blended halfway
														// with yellow.
														Arrow_Renderer.material.color = Color.Lerp(Color.HSVToRGB(Mathf.PingPong(Time.time*0.5f, 1f), 1f, 1f), new Color(1,1,0), 0.5f);
												}
										}
										else if(IsPlayer)
										{
												Vector3 ScreenPos2 = new Vector3(Mathf.Clamp(ScreenPos.x, 0, Screen.width), Mathf.Clamp(ScreenPos.y, 0, Screen.height), 0);
												ScreenPos2 = Cam._Camera.ScreenToWorldPoint(new Vector3(ScreenPos2.x, ScreenPos2.y, Cam._Camera.nearClipPlane));
												ScreenPos2.z = _Parent.position.z-25;
												
												// The marker is pushed a further 2.3 units in XY,
												// away from the parent.
												_Transform.position = ScreenPos2 + Vector3.Scale(ScreenPos2-_Parent.position, new Vector3(1f, 1f, 0)).normalized*2.3f;
												_Transform.localScale = Vector3.Lerp(_Transform.localScale, Vector3.one*1.5f, 6f*Time.deltaTime);
												
												Vector3 Dir = (_Parent.position-ScreenPos2);
												Dir.z = 0;
												Dir = Dir.normalized;
												Arrow.localEulerAngles = new Vector3(0,0,Mathf.Atan2(Dir.y, Dir.x)*Mathf.Rad2Deg-90f);
										}
								}
						}
				}
		}
}

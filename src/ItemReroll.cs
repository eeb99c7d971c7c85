/*
 * Plays the object's open animation at four times speed while pulsing its tint. Just past the
 * clip's midpoint it releases detached particles and sound once, and the owning client removes the
 * networked object when the clip finishes.
 */
using UnityEngine;

public class ItemReroll : MonoBehaviour
{

	private PhotonView _PhotonView;
	public Animation _Animation;
	public Renderer _Renderer;
	private Color _Color;
	public AudioSource _Audio;
	public ParticleSystem _ParticleSystem;
	private bool _ParticlesPlay = true;
	
	void Start ()
	{
		_PhotonView = GetComponent<PhotonView>();
		LevelMaster.LevelObjects.Add(gameObject);
		_Color = _Renderer.material.color;
		_Animation["open"].speed = 4.0f;
		_Animation.Play();
	}

	void Update ()
	{
		_Renderer.material.color = Color.Lerp(_Color, Color.white, (Mathf.PingPong(Time.time, 1.0f) * 0.5f));
		
		if (_ParticlesPlay && _Animation["open"].normalizedTime >= 0.52f)
		{
			_ParticlesPlay = false;
			_ParticleSystem.Play();
			// Unparenting lets the particles and sound outlive this object, and each is destroyed
			// six seconds later.
			_ParticleSystem.transform.parent = null;
			Destroy(_ParticleSystem.gameObject, 6.0f);
			_Audio.transform.parent = null;
			Destroy(_Audio.gameObject, 6.0f);
			_Audio.Play();
		}
		
		if (_PhotonView.isMine)
		{
			if (_Animation["open"].normalizedTime >= 1.0f)
			{
				PhotonNetwork.Destroy(gameObject);
			}
		}
	}
}

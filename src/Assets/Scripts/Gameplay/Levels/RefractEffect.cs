/*
 * Setting DoEffect to 1 plays one distortion pulse. The renderer is shown, and a per-frame step
 * starting at 1 and losing 2.5 per second lifts then lowers _Distortion. Once the value drops
 * below zero, the renderer is hidden and DoEffect returns to 0.
 */
using UnityEngine;

public class RefractEffect : MonoBehaviour
{
		public int DoEffect;
		private float EffectVal;
		private float EffectVal_Jump;
		
		private Renderer _Renderer;
		private Transform _Transform;
		 
	
		
		void Start ()
		{
				_Renderer = GetComponent<Renderer>();
				_Transform = transform;
		}
	
		
		void Update ()
		{
				if(DoEffect == 1)
				{
						_Renderer.enabled = true;
						DoEffect = 2;
						EffectVal = 0;
						EffectVal_Jump = 1f;
				}
				if(DoEffect == 2)
				{
						EffectVal_Jump = EffectVal_Jump - 2.5f*Time.deltaTime;
						EffectVal = EffectVal + EffectVal_Jump;
						if(EffectVal < 0)
						{
								DoEffect = 0;
								_Renderer.enabled = false;
						}
						_Renderer.material.SetFloat("_Distortion", EffectVal*0.01f);
				}
		}
}

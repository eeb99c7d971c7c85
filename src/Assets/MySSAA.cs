using System;
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    // Token: 0x0200009C RID: 156
    [ExecuteInEditMode]
    [AddComponentMenu("MySSAA")]
    public class MySSAA : PostEffectsBase
    {
        // Token: 0x060005F3 RID: 1523 RVA: 0x0012B143 File Offset: 0x00129343
        private void OnEnable()
        {
            // A temporary texture of amount × screen size with a 16-bit depth buffer. With amount
            // 2 at 1920×1080 it is 3840×2160.
            this._RenderTexture = RenderTexture.GetTemporary(Mathf.RoundToInt(this.amount * (float)Screen.width), Mathf.RoundToInt(this.amount * (float)Screen.height), 16, RenderTextureFormat.ARGB32);
        }

        private void OnDisable()
        {
            // Every enable is paired with one release here.
            if (this._RenderTexture != null)
            {
                RenderTexture.ReleaseTemporary(this._RenderTexture);
                this._RenderTexture = null;
            }
        }

        // Token: 0x060005F4 RID: 1524 RVA: 0x0012B187 File Offset: 0x00129387
        private void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            Graphics.Blit(source, destination);
        }

        // Token: 0x0400047F RID: 1151
        public RenderTexture _RenderTexture;

        // Token: 0x04000480 RID: 1152
        [Range(0f, 4f)]
        public float amount = 1f;
    }
}

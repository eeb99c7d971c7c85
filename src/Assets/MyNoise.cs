using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    // Token: 0x0200008E RID: 142
    [ExecuteInEditMode]
    [AddComponentMenu("MyRgbSplit")]
    public class MyNoise : PostEffectsBase
    {
        // Token: 0x060005BB RID: 1467 RVA: 0x00128815 File Offset: 0x00126A15
        public override bool CheckResources()
        {
            base.CheckSupport(false);
            this.MyMaterial = base.CheckShaderAndCreateMaterial(this.MyShader, this.MyMaterial);
            if (!this.isSupported)
            {
                base.ReportAutoDisable();
            }
            return this.isSupported;
        }

        // Token: 0x060005BC RID: 1468 RVA: 0x00128844 File Offset: 0x00126A44
        private void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            // When the shader isn't supported, the frame passes through unchanged.
            if (!this.CheckResources())
            {
                Graphics.Blit(source, destination);
                return;
            }
            this.MyMaterial.SetTexture("_OverlayTex", this.Texture);
            this.MyMaterial.SetFloat("amount", this.amount);
            this.MyMaterial.SetFloat("Ratio", (float)Screen.width / (float)Screen.height);
            // Position is divided by orthographic size so the overlay moves in view-height units.
            // At size 5, x = 10 gives Pos.x = 2.
            this.MyMaterial.SetVector("Pos", new Vector2(global::Cam._Transform.position.x * (1f / this._Camera.orthographicSize), global::Cam._Transform.position.y * (1f / this._Camera.orthographicSize)));
            // Scale grows with orthographic size, matching the division above.
            this.MyMaterial.SetFloat("Scale", this.Scale * this._Camera.orthographicSize);
            Graphics.Blit(source, destination, this.MyMaterial);
        }

        // Token: 0x04000424 RID: 1060
        public Shader MyShader;

        // Token: 0x04000425 RID: 1061
        private Material MyMaterial;

        // Token: 0x04000426 RID: 1062
        public Texture Texture;

        // Token: 0x04000427 RID: 1063
        public Camera _Camera;

        // Token: 0x04000428 RID: 1064
        public float amount = 1f;

        // Token: 0x04000429 RID: 1065
        public float Scale = 1f;
    }
}

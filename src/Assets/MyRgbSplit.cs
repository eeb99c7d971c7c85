/*
 * Image effect that blits each rendered frame through a shader material. It feeds the material a
 * split amount, a visibility value, the screen aspect and a random direction. The direction is
 * re-picked every 0.3 s and eased toward each frame, so the offset drifts instead of jumping.
 */
using System;
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    // Token: 0x02000090 RID: 144
    [ExecuteInEditMode]
    [AddComponentMenu("MyRgbSplit")]
    public class MyRgbSplit : PostEffectsBase
    {
        // Token: 0x060005C6 RID: 1478 RVA: 0x00128B98 File Offset: 0x00126D98
        public override bool CheckResources()
        {
            // CheckShaderAndCreateMaterial reuses MyMaterial when it already fits the shader, so
            // this can run every frame.
            base.CheckSupport(false);
            this.MyMaterial = base.CheckShaderAndCreateMaterial(this.MyShader, this.MyMaterial);
            if (!this.isSupported)
            {
                base.ReportAutoDisable();
            }
            return this.isSupported;
        }

        // Token: 0x060005C7 RID: 1479 RVA: 0x00128BC8 File Offset: 0x00126DC8
        private void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            // Without a usable shader the frame is copied unchanged.
            if (!this.CheckResources())
            {
                Graphics.Blit(source, destination);
                return;
            }
            // Every 0.3 s a new random unit direction becomes the target.
            this.Rnd_dirTimer -= Time.deltaTime;
            if (this.Rnd_dirTimer <= 0f)
            {
                this.Rnd_dirTimer = 0.3f;
                this.Rnd_dir = new Vector2(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f)).normalized;
            }
            // Moves about 1/6 of the way to the target per frame at 60 fps.
            this.Lerp_Rnd_dir = Vector2.Lerp(this.Lerp_Rnd_dir, this.Rnd_dir, Time.deltaTime * 10f);
            this.MyMaterial.SetFloat("amount", this.amount * 0.1f);
            // The random strength is scaled by 768 / screen height, so at 1536 px tall it is
            // halved.
            this.MyMaterial.SetFloat("Rnd_amount", this.Rnd_amount * 0.1f * (768f / (float)Screen.height));
            this.MyMaterial.SetVector("Rnd_dir", this.Lerp_Rnd_dir);
            this.MyMaterial.SetFloat("visibility", this.visibility);
            // Height over width, for example 1080 / 1920 = 0.5625.
            this.MyMaterial.SetFloat("Ratio", (float)Screen.height / (float)Screen.width);
            Graphics.Blit(source, destination, this.MyMaterial);
        }

        // Token: 0x04000434 RID: 1076
        [Range(0f, 10.5f)]
        public float Rnd_amount;

        // Token: 0x04000435 RID: 1077
        private float Rnd_dirTimer;

        // Token: 0x04000436 RID: 1078
        public Shader MyShader;

        // Token: 0x04000437 RID: 1079
        private Material MyMaterial;

        // Token: 0x04000438 RID: 1080
        [Range(0f, 1.5f)]
        public float amount = 0.05f;

        // Token: 0x04000439 RID: 1081
        [Range(0f, 2f)]
        public float visibility = 0.6f;

        // Token: 0x0400043A RID: 1082
        private Vector2 Rnd_dir = new Vector2(0f, 0f);

        // Token: 0x0400043B RID: 1083
        private Vector2 Lerp_Rnd_dir = new Vector2(0f, 0f);
    }
}

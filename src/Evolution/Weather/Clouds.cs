/*
 * Animates a cloud layer on this object's renderer material. Start caches the tint and the
 * cross-fade rate and builds a rotating list of texture indices. Each frame, Update scrolls both
 * cloud textures along the parameters' direction and advances a 0–1 blend value, swapping in the
 * next texture pair when that value passes 1. It then pushes cover, colour and brightness from
 * CloudParameters to the shader.
 */
using System.Collections;
using UnityEngine;

namespace Evolution.Weather
{
    [AddComponentMenu("Component/Skydome/Clouds")]
    public class Clouds : MonoBehaviour
    {
        [SerializeField]
        [HideInInspector]
        private CloudParameters parameters = new CloudParameters();
                        
        public CloudParameters Parameters
        {
            get { return parameters; }
            set
            {
                parameters = value;
            }
        }
        
        private bool isAnimated = true;
        
        public bool IsAnimated
        {
            get { return isAnimated; }
            set { isAnimated = value; }
        }
        
        [HideInInspector]
        public Color Tint;

        public Texture2D[] Textures;

        public float animationDuration;

        private System.Collections.ArrayList textureIndices;

        private float time = 0;
        private float rate;
        private Vector2 texOffset = Vector2.zero;
        // Use this for initialization
        void Start()
        {
            Tint = renderer.material.GetColor("tint");

            // An animationDuration of 4 gives a rate of 0.25, so a texture swap happens about
            // every 4 scaled seconds.
            rate = 1.0f / animationDuration;

            textureIndices = new System.Collections.ArrayList();
            for (int i = 0; i < Textures.Length; ++i)
                textureIndices.Add(i);
        }
                

        public void UpdateParameters()
        {
            // In the editor all values go to the shared material. At runtime, cover and brightness
            // go to the per-renderer material instance, while colour goes to the shared material
            // in both branches.
            if (Application.isEditor)
            {                
                renderer.sharedMaterial.SetFloat("cloudCover", parameters.Cover);
                renderer.sharedMaterial.SetColor("cloudColor", parameters.CloudColor);
                renderer.sharedMaterial.SetFloat("brightness", parameters.Brightness);
            }
            else
            {
                renderer.material.SetFloat("cloudCover", parameters.Cover);
                renderer.sharedMaterial.SetColor("cloudColor", parameters.CloudColor);
                renderer.material.SetFloat("brightness", parameters.Brightness);
            }
        }

        // Update is called once per frame
        void Update()
        {
            Animate();            
            UpdateParameters();
        }

        private void Animate()
        {
            if (isAnimated)
            {
                // With Direction (1, 0), Speed 1 and timeScale 1, the offset moves 0.005 texture
                // units per second along x. The default zero Direction leaves the textures still.
                texOffset += Time.timeScale*Time.deltaTime*parameters.Direction*parameters.Speed*0.005f;
                renderer.material.SetTextureOffset("cloudTex1", texOffset);
                renderer.material.SetTextureOffset("cloudTex2", texOffset);

                time += rate * Time.deltaTime*Time.timeScale;

                if (time > 1)
                {
                    time = 0;
                    // Rotates the index list by moving the first entry to the end: with three
                    // textures, [0,1,2] becomes [1,2,0], so cloudTex1 shows texture 1 and
                    // cloudTex2 texture 2. At least two textures are needed for the index 1
                    // lookup.
                    var value = (int)textureIndices[0];
                    textureIndices.Remove(value);
                    textureIndices.Add(value);
                    
                    renderer.material.SetTexture("cloudTex1", Textures[(int)textureIndices[0]]);
                    renderer.material.SetTexture("cloudTex2", Textures[(int)textureIndices[1]]);
                }

                renderer.material.SetFloat("transition", time);                
            }
        }
    }
}

/*
 * Sets a resource icon on a UITexture or UISprite of the same object. Start caches both
 * components, plus the info of the nearest parent Harvestable, falling back to the resource
 * manager's selected info. In Update, the ResourcePicture output gives the texture precedence: it
 * is loaded from Resources, and a sprite is only renamed when there is no texture.
 */
using UnityEngine;
using Evolution.IndianHunter.World.Resources;
using Evolution.Common;

public class SetHarvestableINfo : MonoBehaviour
{
    UISprite sprite;
    UITexture tex;
    HarvestableInfo info;

    public HarvestableInfoPicOutPut OutPut;

    void Start()
    {
        sprite = this.GetComponent<UISprite>();
        tex = this.GetComponent<UITexture>();
        if (this.transform.GetComponentInParents<Harvestable>() != null)
        {
            // The parent lookup runs a second time here to read its Info.
            info = this.transform.GetComponentInParents<Harvestable>().Info;
        }
        else
        {
            info = Evolution.IndianHunter.World.Resources.ResourceManager.Instance.actualInfo;
        }
    }

    void Update()
    {
        string text = string.Empty;
        if(ResourceManager.Instance != null)
        {
            switch (OutPut)
            {
                case HarvestableInfoPicOutPut.ResourcePicture:
            if(info != null)
                        {
                            if(tex != null)
                            {
                                // A resource printing as Hase loads UI/Resources/hase_icon.
                                tex.mainTexture = UnityEngine.Resources.Load<Texture>("UI/Resources/" + info.Resource.ToString().ToLower() + "_icon");
                            }
                            else if(sprite != null)
                            {
                                text = info.Resource.ToString().ToLower() + "_icon";
                                // The sprite must exist in its atlas under the same lower-case
                                // name.
                                sprite.spriteName = text;
                            }
                            
                        }
                    break;
            }
        }

    }

}

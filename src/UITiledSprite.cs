/*
 * A sliced sprite whose type property always reports Tiled.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
public class UITiledSprite : UISlicedSprite {
    public override Type type {
        get {
            return Type.Tiled;
        }
    }
}

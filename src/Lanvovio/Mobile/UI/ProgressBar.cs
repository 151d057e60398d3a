/*
 * Draws a progress bar: the empty texture covers the whole rectangle and the full texture is sized
 * by progress, clamped to 0..1. A horizontal bar fills from the left across the full Size, while a
 * vertical bar fills upward inside the inner rectangle set by InnerPos and InnerSize.
 */
using System;
using UnityEngine;

namespace Lanvovio.Mobile.UI
{
	public class ProgressBar : Control
	{
		public ProgressBar (string name) : base (name)
		{
		}
		private Texture _ProgressBarEmpty;

		[Converter.XmlTypeConverter(typeof(Converter.Vector2Converter))]
		public virtual Vector2 InnerSize
		{
			get { return _InnerSize; }
			set { _InnerSize = value; }
		}
		[Converter.XmlTypeConverter(typeof(Converter.Vector2Converter))]
		public virtual Vector2 InnerPos
		{
			get { return _InnerPos; }
			set { _InnerPos = value; }
		}
		[Converter.XmlTypeConverter(typeof(Converter.TextureConverter))]
		public Texture ProgressBarEmpty
		{
			get { return _ProgressBarEmpty; }
			set
			{
				if(value != _ProgressBarEmpty)
				{
					_ProgressBarEmpty = value;
				}
			}
		}
		[Converter.XmlTypeConverter(typeof(Converter.TextureConverter))]
		public Texture ProgressBarFull
		{
			get { return _ProgressBarFull; }
			set
			{
				if(value != _ProgressBarFull)
				{
					_ProgressBarFull = value;
				}
			}
		}

		public Texture _ProgressBarFull;
		private Vector2 _InnerSize;
		private Vector2 _InnerPos;
		/// <summary>
		/// Protected, so only subclasses set it; values outside 0..1 are clamped when drawn.
		/// </summary>
		protected float progress;
		public bool Vertical{get;set;}

		protected override void DrawInternal(){
			Color col = GUI.color;
			GUI.color = new Color(col.r,col.g,col.b,Alpha);
			GUI.DrawTexture(new Rect(GlobalPosition.x,GlobalPosition.y,Size.x,Size.y),_ProgressBarEmpty);
			if(_ProgressBarFull != null){
				if(Vertical){
					// The vertical fill is anchored at the bottom: with InnerPos (10, 20),
					// InnerSize (30, 100) and progress 0.25, the fill starts 20 + 100 - 25 = 95
					// below the top and is 25 high.
					GUI.DrawTexture(new Rect(
						GlobalPosition.x+_InnerPos.x,
						GlobalPosition.y+_InnerPos.y+_InnerSize.y-_InnerSize.y*Mathf.Clamp01(progress),
						_InnerSize.x,
						_InnerSize.y*Mathf.Clamp01(progress)), _ProgressBarFull);
				}else{
					// The horizontal fill ignores InnerPos and InnerSize; progress 0.5 on a
					// 200-wide bar draws the full texture 100 wide.
					GUI.DrawTexture(new Rect(
						GlobalPosition.x,
						GlobalPosition.y,
						Size.x*Mathf.Clamp01(progress),
						Size.y),
						_ProgressBarFull);
				}
			}
			GUI.color = col;
		}
	}
}

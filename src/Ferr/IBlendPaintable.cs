/*
 * Paintable-object contract: OnPaint receives brush point, size, strength and colour, alongside
 * set, begin and end hooks.
 */
using UnityEngine;

namespace Ferr
{
	public interface IBlendPaintable
	{
		bool OverridePainting { get; }
		
		void OnPaint(Vector3 aBrushPoint, float aBrushSize, float aBrushStrength, Color aColor);
		
		bool OnSetPaintObject();
		void OnBeginPaint();
		void OnEndPaint();
	}
}

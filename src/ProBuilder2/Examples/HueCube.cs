using UnityEngine;
using ProBuilder2.Common;

namespace ProBuilder2.Examples
{
	/**
	 * Builds a cube and colors each group of shared vertices with a different hue.
	 */
	public class HueCube : MonoBehaviour
	{
		pb_Object pb;

		void Start()
		{
			pb = pb_ShapeGenerator.CubeGenerator(Vector3.one);

			// store the number of shared vertex groups
			int groupCount = pb.sharedIndices.Length;
			
			// Create a color array that is all hues
			Color[] hues = new Color[groupCount];
			// Hues are spread evenly and never reach 360, so none repeat. With 8 groups they are
			// 0, 45, 90 ... 315 degrees.
			for(int i = 0; i < groupCount; i++)
				hues[i] = HSVtoRGB( ((float)i/groupCount) * 360f, 1f, 1f);
			
			// color the cube
			Color[] colors = pb.colors;			

			// for each shared vertex group, get the vertex indices that make it up
			for(int i = 0; i < pb.sharedIndices.Length; i++)
				// set the color at position 'index' to the same color as the wedge
				foreach(int index in pb.sharedIndices[i].array)
					colors[index] = hues[i];

			// apply the colors back to the pb_Object
			pb.SetColors(colors);
			pb.Refresh(RefreshMask.All);
		}

		/// <summary>
		/// Hue in degrees from 0 up to 360, saturation and value from 0 to 1, to an opaque color.
		/// </summary>
		static Color HSVtoRGB(float h, float s, float v)
		{
			/* calculate RGB from HSV */

			if( s == 0f ) return new Color(v,v,v,1f);
			
			h /= 60f;			// sector 0 to 5
			
			float f, p, q, t;
			int i = (int)Mathf.Floor( h );
			f = h - i;			// fractional part of h
			p = v * ( 1f - s );
			q = v * ( 1f - s * f );
			t = v * ( 1f - s * ( 1f - f ) );
			
			switch( i ) 
			{
				case 0: 	f = v; 		t = t; 		p = p; 	break;
				case 1: 	f = q; 		t = v; 		p = p; 	break;
				case 2:		f = p;		p = t; 		t = v; 	break;
				case 3:		f = p; 		t = q; 		p = v; 	break;
				case 4: 	f = t; 		t = p; 		p = v; 	break;
				default: 	f = v; 		t = p; 		p = q; 	break;
			}
			
			// f, t and p are reused as red, green and blue. With h=90 and s=v=1 this gives sector
			// 1, so (q, v, p) = (0.5, 1, 0).
			return new Color( f, t, p, 1.0f );
		}		
	}
}

/*
 * Integer rectangle with left, top, width and height; with no JsonProperty attributes, Json.NET
 * writes it under the property names l, t, w and h.
 */
using System;
using Newtonsoft.Json;

namespace RaldaVo
{
    [Serializable]
    public class UHRect
    {
        public int l {
            get;
            set;
        }

        public int t {
            get;
            set;
        }

        public int w {
            get;
            set;
        }

        public int h {
            get;
            set;
        }

        public UHRect() {}

        public UHRect(int x, int y, int w, int h)
        {
            this.l = x;
            this.t = y;
            this.w = w;
            this.h = h;
        }      

		/// <summary>
		/// Casting float to int truncates toward zero: x 10.7 gives l 10 and x -2.5 gives -2, so
		/// fractional offsets are dropped.
		/// </summary>
		public UHRect(UnityEngine.Rect r)
		{
			this.l = (int)r.x;
			this.t = (int)r.y;
			this.w = (int)r.width;
			this.h = (int)r.height;
		}

		public override string ToString ()
		{
			return string.Format ("[UHRect: l = {0}, t = {1}, w = {2}, h = {3}]", l, t, w, h);
		}
    }
}

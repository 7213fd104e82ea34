/*
 * Holds luminance readings and sub-positions for one area, and converts them to and from delimited
 * text. StrLum and StrSubPosition rebuild their backing arrays from strings and render them back
 * in the same layout. GetStrLum applies that comma format to any array passed in. SetLumFromString
 * parses text into one of the three colour arrays, which must already be allocated before it is
 * called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace BriraRia.CommonClass
{
    public class VisualAngleLumInfo
    {
        #region "私有成员变量"
        private string _subAreaID;
        private int _pixelCol;
        private string _ledColor;
        private int _pixelRow;
        private uint[] _lum;

        private SubPosition[] _subPosition;

        private uint[] _redLum;
        private uint[] _greenLum;
        private uint[] _blueLum;
        #endregion

        #region "公共属性"
        public string SubAreaID
        {
            get { return _subAreaID; }
            set { _subAreaID = value; }
        }

        public int PixelCol
        {
            get { return _pixelCol; }
            set { _pixelCol = value; }
        }

        public string LedColor
        {
            get { return _ledColor; }
            set { _ledColor = value; }
        }

        public int PixelRow
        {
            get { return _pixelRow; }
            set { _pixelRow = value; }
        }

        public uint[] Lum
        {
            get { return _lum; }
            set { _lum = value; }
        }

        /// <summary>
        /// Gives a comma-separated view of Lum, and the getter's output is the format the setter
        /// reads back.
        /// </summary>
        public string StrLum
        {
            get 
            {
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < _lum.Length;i++)
                {
                    sb.Append(_lum[i] + ",");
                }
                // This step drops the trailing comma, so {5, 7} builds "5,7," and returns "5,7".
                // An empty array gives a length of -1, so Substring throws.
                return sb.ToString().Substring(0,sb.Length-1);
            }
            set 
            {
                // Empty entries are skipped, so "5,,7," yields {5, 7}. A new array replaces Lum,
                // and uint.Parse throws on text that is not a non-negative integer within range.
                string [] strLum = value.Split(new char[]{','},StringSplitOptions.RemoveEmptyEntries);
                _lum = new uint[strLum.Length];
                for (int i = 0; i < strLum.Length; i++)
                {
                    _lum[i] = uint.Parse(strLum[i]);
                }
            }
        }

        public SubPosition[] SubPosition
        {
            get { return _subPosition; }
            set { _subPosition = value; }
        }

        public string StrSubPosition
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < _subPosition.Length; i++)
                {
                    // Each point is written as x,y followed by a bar, so (1.5, 2) and (3, 4)
                    // become "1.5,2|3,4|" before the last bar is cut.
                    sb.Append(_subPosition[i].x + "," + _subPosition[i].y + "|");
                }
                return sb.ToString().Substring(0, sb.Length - 1);
            }
            set
            {
                // The text is split into points on '|', then each point on ','; a point with fewer
                // than two numbers throws IndexOutOfRangeException.
                string[] str = value.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                _subPosition = new SubPosition[str.Length];
                for (int i = 0; i < str.Length; i++)
                {
                    string[] strPosition = str[i].Split(new char[]{','},StringSplitOptions.RemoveEmptyEntries);
                    // Assigning through the array index changes the stored struct itself rather
                    // than a copy.
                    _subPosition[i].x = double.Parse(strPosition[0]);
                    _subPosition[i].y = double.Parse(strPosition[1]);
                }
            }
        }

        public uint[] RedLum
        {
            get { return _redLum; }
            set { _redLum = value; }
        }

        public uint[] GreenLum
        {
            get { return _greenLum; }
            set { _greenLum = value; }
        }

        public uint[] BlueLum
        {
            get { return _blueLum; }
            set { _blueLum = value; }
        }
        #endregion

        /// <summary>
        /// Uses the same comma format as StrLum for any array passed in, such as RedLum; a null or
        /// empty array throws.
        /// </summary>
        public string GetStrLum(uint[] lum)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < lum.Length; i++)
            {
                sb.Append(lum[i] + ",");
            }
            return sb.ToString().Substring(0, sb.Length - 1);
        }

        public void SetLumFromString(string color,string strLum)
        {
            string [] str = strLum.Split(new char[]{','},StringSplitOptions.RemoveEmptyEntries);
            uint[] lum = new uint[str.Length];
            for (int i = 0; i < str.Length; i++)
            {
                lum[i] = uint.Parse(str[i]);
            }
            // Colour names match case-insensitively after trimming, and for any other name the
            // parsed values are discarded.
            switch (color.ToLower().Trim())
            {
                case "red":
                    // Copies into the existing array from index 0 instead of replacing it, so the
                    // target must be allocated and at least as long as the parsed list. Slots
                    // beyond the parsed list keep their old values.
                    lum.CopyTo(this._redLum,0);
                    break;
                case "green":
                    lum.CopyTo(this._greenLum,0);
                    break;
                case "blue":
                    lum.CopyTo(this._blueLum,0);
                    break;
                default:
                    break;
            }
        }
    }
}

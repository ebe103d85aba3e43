/*
 * Holds one media file's playback settings (the loop range, position, pitch and speed) as a SQLite
 * row with an auto-increment ID that can also be serialized to XML. Position is kept out of XML
 * directly and is written through PositionString as an XML duration string instead.
 */
using SQLite;
using System;
using Xamarin.Forms;
using System.Xml;
using System.Xml.Serialization;

namespace Expriment2
{
    public class AppState
    {

        public AppState()
        {
            
        }

        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }

        public string MediaFilePath { get; set; }
        public string MediaFileName { get; set; }
        public string UniqueName { get; set; }

        public TimeSpan LoopStart { get; set; }
        public TimeSpan LoopEnd { get; set; }
        public bool LoopIsStartSet { get; set; }
        public bool LoopIsEndSet { get; set; }

        /// <summary>
        /// XmlSerializer does not write TimeSpan values, so this property is skipped and
        /// PositionString carries it.
        /// </summary>
        [XmlIgnore]
        public TimeSpan Position { get; set; }

        public double Pitch { get; set; }
        public int Speed { get; set; }

        /// <summary>
        /// The getter gives an xs:duration string, e.g. 90 seconds becomes "PT1M30S". The setter
        /// parses that form back, and null or empty text resets Position to zero.
        /// </summary>
        [XmlElement(DataType = "duration", ElementName = "Position")]
        public string PositionString
        {
            get
            {
                return System.Xml.XmlConvert.ToString(Position);
            }

            set
            {
                Position = String.IsNullOrEmpty(value) ?
                    TimeSpan.Zero : System.Xml.XmlConvert.ToTimeSpan(value);
            }
        }

        public bool IsPopulated { get; internal set; }
    }
}

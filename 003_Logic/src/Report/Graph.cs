/*
 * Plain data holders for chart output: every chart has a title, and the bar, pie and line variants
 * add GraphValue entries whose label, colour and value are all strings.
 */
using System.Collections.Generic;

namespace Logic.Report
{
    public class Graph
    {
        public string graphName { get; set; }
    }

    public class GraphBar : Graph
    {
        public string hexaColor { get; set; }

        public string legendName { get; set; }

        public List<GraphValue> listGraphValues { get; set; }
    }

    public class GraphPizza : Graph
    {
        /// <summary>
        /// Copies each entry's colour in list order, so slice i gets entry i's colour; when there
        /// are no entries it returns null, not an empty array.
        /// </summary>
        public string[] hexaColors
        {
            get
            {
                int size = listGraphValues.Count;
                if (size <= 0)
                {
                    return null;
                }
                var arrayHexaColors = new string[size];
                for (int i = 0; i < size; i++)
                {
                    arrayHexaColors[i] = listGraphValues[i].hexaColor;
                }
                return arrayHexaColors;
            }
        }
        public List<GraphValue> listGraphValues { get; set; }
    }

    public class GraphLine : Graph
    {
        public List<string> timeList { get; set; }
        public List<GraphValue> listGraphValues { get; set; }
    }

    public class GraphValue
    {
        public string nameGraph { get; set; }
        public string hexaColor { get; set; }
        /// <summary>
        /// Holds a single number for pie and bar entries, but a whole bracketed point array for a
        /// line series.
        /// </summary>
        public string valueGraph { get; set; }
    }
}

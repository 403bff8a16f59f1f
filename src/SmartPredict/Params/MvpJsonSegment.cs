/*
 * Holds one segmentation label entry from the result JSON, filled by Newtonsoft.Json through the
 * JsonProperty keys, some of which contain spaces, such as "vertex number", and so cannot match a
 * property name directly.
 */
using static MvpAlgorithmsApi.Common.Params.Params;
using Newtonsoft.Json;
namespace MvpAlgorithmsApi.SmartPredict.Params
{
    public class MvpJsonSegment
    {
        [JsonProperty("type")]
        public string type { get; set; }
        [JsonProperty("fatherId")]
        public int fatherld { get; set; }
        [JsonProperty("vertex number")]
        public int vertexNumber { get; set; }
        /// <summary>
        /// Filled as the JSON gives it; nothing here checks its length against vertexNumber.
        /// </summary>
        [JsonProperty("vertex")]
        public double[] vertex { get; set; }
        [JsonProperty("bbox")]
        public double[] bbox { get; set; }
        [JsonProperty("name")]
        public string[] name { get; set; }
        [JsonProperty("contents")]
        public string[] contents { get; set; }
        [JsonProperty("confidence")]
        public double confidence { get; set; }
    }
}

/*
 * Newtonsoft.Json model for an AI detection result, carrying a type, fatherId, bbox numbers,
 * names, contents and a confidence.
 */
using Newtonsoft.Json;

namespace MvpAlgorithmsApi.SmartPredict.Params
{
    /// <summary>
    /// 用于AI_Detect传输输出参数
    /// </summary>
    public class MvpJsonDetect
    {
        [JsonProperty("type")]
        public string type { get; set; }

        /// <summary>
        /// The JSON key fatherId binds to the property fatherld through JsonProperty, so the
        /// property's own spelling does not affect the JSON key.
        /// </summary>
        [JsonProperty("fatherId")]
        public int fatherld { get; set; }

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

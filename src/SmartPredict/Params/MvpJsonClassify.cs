/*
 * Newtonsoft.Json model for an AI classification result that maps the JSON keys type, name,
 * contents and confidence to properties; name and contents are string arrays.
 */
using Newtonsoft.Json;

namespace MvpAlgorithmsApi.SmartPredict.Params
{
    /// <summary>
    /// 用于AI_Classify传输输出参数
    /// </summary>
    public class MvpJsonClassify
    {
        [JsonProperty("type")]
        public string type { get; set; }

        [JsonProperty("name")]
        public string[] name { get; set; }

        [JsonProperty("contents")]
        public string[] contents { get; set; }

        [JsonProperty("confidence")]
        public double confidence { get; set; }
    }
}

/*
 * Holds the top-level fields of the result JSON, such as image size, label count, date and
 * version, bound by Newtonsoft.Json through keys that contain spaces.
 */
using static MvpAlgorithmsApi.Common.Params.Params;
using Newtonsoft.Json;
namespace MvpAlgorithmsApi.SmartPredict.Params
{
    public class MvpJsonString
    {
        [JsonProperty("image width")]
        public double imageWidth { get; set; }
        [JsonProperty("image height")]
        public double imageHidth { get; set; }
        [JsonProperty("label number")]
        public int labelNumber { get; set; }
        [JsonProperty("date")]
        public string date { get; set; }
        [JsonProperty("version")]
        public string version { get; set; }
    }
}

/*
 * Holds one OCR label entry from the result JSON; when Newtonsoft.Json deserializes an entry, each
 * JsonProperty attribute binds the JSON key it names, such as fatherId or bbox, to the property
 * below it.
 */
using static MvpAlgorithmsApi.Common.Params.Params;
using Newtonsoft.Json;
namespace MvpAlgorithmsApi.SmartPredict.Params
{
    public class MvpJsonOCR
    {
        [JsonProperty("type")]
        public string type { get; set; }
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

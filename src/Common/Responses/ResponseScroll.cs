/*
 * Paged response that also carries a scroll id, a scroll time string and a list of extra highlight
 * field names. Its single constructor requires all four values, so each of them is set together.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace GALREVAN.Framework.Common.Responses
{
    public class ResponseScroll<T> : Response
    {
        [JsonConstructor]
        public ResponseScroll(Pagination<T> data, string scrollId, string scrollTime,
            List<string> listHighlightOtherField)
        {
            Data = data;
            ListHighlightOtherField = listHighlightOtherField;
            ScrollId = scrollId;
            ScrollTime = scrollTime;
        }

        public Pagination<T> Data { get; set; }

        public List<string> ListHighlightOtherField { get; set; }
        public string ScrollId { get; set; }
        public string ScrollTime { get; set; }
    }
}

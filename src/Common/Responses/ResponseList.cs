/*
 * Response that wraps a list of T in Data; the parameterless constructor leaves Data null.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace GALREVAN.Framework.Common.Responses
{
    public class ResponseList<T> : Response
    {
        [JsonConstructor]
        public ResponseList(List<T> data)
        {
            Data = data;
        }

        public ResponseList() { }

        public List<T> Data { get; set; }
    }
}

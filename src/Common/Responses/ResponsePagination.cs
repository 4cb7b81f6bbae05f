/*
 * Response that carries one page of T in a Pagination wrapper.
 */
using Newtonsoft.Json;

namespace GALREVAN.Framework.Common.Responses
{
    public class ResponsePagination<T> : Response
    {
        [JsonConstructor]
        public ResponsePagination(Pagination<T> data)
        {
            Data = data;
        }

        public Pagination<T> Data { get; set; }
    }
}

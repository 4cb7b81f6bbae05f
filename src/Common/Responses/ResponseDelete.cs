/*
 * Delete response that carries the id, and optionally the name, of the removed item in Data.
 */
using GALREVAN.Framework.Models;
using Newtonsoft.Json;
using System;

namespace GALREVAN.Framework.Common.Responses
{
    public class ResponseDelete : Response
    {
        /// <summary>
        /// Leaves Data null.
        /// </summary>
        public ResponseDelete() { }

        public ResponseDelete(Guid id)
        {
            Data = new ResponseDeleteModel() { Id = id };
        }

        /// <summary>
        /// Json.NET uses this constructor when it deserializes the type.
        /// </summary>
        [JsonConstructor]
        public ResponseDelete(Guid id, string name)
        {
            Data = new ResponseDeleteModel() { Id = id, Name = name };
        }

        /// <summary>
        /// Only this constructor passes a code and message to the base; the others keep Success.
        /// </summary>
        public ResponseDelete(Code code, string message, Guid id, string name)
            : base(code, message)
        {
            Data = new ResponseDeleteModel() { Id = id, Name = name };
        }

        /// <summary>
        /// Stores the given model as it is, so a null model leaves Data null.
        /// </summary>
        public ResponseDelete(ResponseDeleteModel data)
        {
            Data = data;
        }

        public ResponseDeleteModel Data { get; set; }
    }

    /// <summary>
    /// Id and name of the deleted item; Name is null unless set.
    /// </summary>
    public class ResponseDeleteModel
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public ResponseDeleteModel() { }

        public ResponseDeleteModel(Guid id)
        {
            Id = id;
        }
    }
}

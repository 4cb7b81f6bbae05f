/*
 * Update response that carries the id, and optionally the name, of the changed item in Data.
 */
using GALREVAN.Framework.Models;
using Newtonsoft.Json;
using System;

namespace GALREVAN.Framework.Common.Responses
{
    public class ResponseUpdate : Response
    {
        public ResponseUpdate() { }

        /// <summary>
        /// Json.NET uses this constructor when it deserializes the type; it fills only the id.
        /// </summary>
        [JsonConstructor]
        public ResponseUpdate(Guid id)
        {
            Data = new ResponseUpdateModel() { Id = id };
        }

        /// <summary>
        /// Sets the message while Code stays Success.
        /// </summary>
        public ResponseUpdate(Guid id, string message)
            : base(message)
        {
            Data = new ResponseUpdateModel() { Id = id };
        }

        /// <summary>
        /// Sets both the code and the message.
        /// </summary>
        public ResponseUpdate(Code code, string message, Guid id)
            : base(code, message)
        {
            Data = new ResponseUpdateModel() { Id = id };
        }

        /// <summary>
        /// The only constructor that can return a name is this one, given a model built with
        /// ResponseUpdateModel(id, name).
        /// </summary>
        public ResponseUpdate(ResponseUpdateModel data)
        {
            Data = data;
        }

        public ResponseUpdateModel Data { get; set; }
    }

    /// <summary>
    /// Id and optional name of the updated item.
    /// </summary>
    public class ResponseUpdateModel
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public ResponseUpdateModel() { }

        public ResponseUpdateModel(Guid id)
        {
            Id = id;
        }

        public ResponseUpdateModel(Guid id, string name)
        {
            Id = id;
            Name = name;
        }
    }
}

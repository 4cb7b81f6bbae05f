/*
 * Base type recording when a record was last modified and by whom.
 */
using System;

namespace GALREVAN.Framework.Common.Responses
{
    public class BaseObject
    {
        public DateTime Modified { get; set; }
        public string Modifier { get; set; }
    }
}

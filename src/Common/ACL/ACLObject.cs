using System.Collections.Generic;

namespace GALREVAN.Framework.Common.ACL
{
    /// <summary>
    /// Access control list of an object.
    /// </summary>
    public class ACLObject
    {
        public List<ACLItem> ACLItems { get; set; } = new List<ACLItem>();
    }
}

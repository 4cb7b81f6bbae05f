using System.Collections.Generic;

namespace GALREVAN.Framework.Common.Responses
{
    /// <summary>
    /// One page of items with its page figures.
    /// </summary>
    public class Pagination<T> : PagingViewModel
    {
        public List<T> Content { get; set; }
    }
}

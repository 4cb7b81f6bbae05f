namespace GALREVAN.Framework.Common.Responses
{
    public class PagingViewModel
    {
        /// <summary>
        /// Defaults apply before binding, so a request that omits paging gets page 1 of 20.
        /// </summary>
        public PagingViewModel()
        {
            PageSize = 20;
            CurrentPage = 1;
        }

        /// <summary>
        /// Trang hiện tại đang đứng
        /// </summary>
        public int CurrentPage { get; set; }

        /// <summary>
        /// Số trang hiển thị
        /// </summary>
        public int NumberPageShow { get; set; }

        /// <summary>
        /// Tổng số trang
        /// </summary>
        public int TotalPages { get; set; }

        public int PageSize { get; set; }

        public int NumberOfElements { get; set; }

        public int TotalElements { get; set; }

        /// <summary>
        /// loai paging 1:scroll,0: link
        /// </summary>
        public int PagingType { get; set; }

        public string JavascriptFunction { get; set; }
    }
}

using Example.Models;
using GALREVAN.Framework.ApiUtils;
using GALREVAN.Framework.Common.Responses;
using Microsoft.AspNetCore.Mvc;

namespace Example.Controllers
{
    /// <summary>
    /// A small in-memory list of items.
    /// </summary>
    [ApiController]
    [Route("v1/items")]
    public class ItemsController : ControllerBase
    {
        private static readonly List<Item> Items = new List<Item>
        {
            new Item { Id = Guid.Parse("8d4f2b8e-1c1a-4f57-9d3e-2b1f0a6c7e10"), Name = "First item" }
        };

        /// <summary>
        /// Lists the items; the caller needs the Items.Read right.
        /// </summary>
        [HttpGet]
        [PermissionJWT(rights: "Items.Read")]
        public ResponseList<Item> List()
        {
            return new ResponseList<Item>(Items);
        }

        /// <summary>
        /// Adds an item.
        /// </summary>
        [HttpPost]
        public ResponseUpdate Add(Item item)
        {
            item.Id = Guid.NewGuid();
            Items.Add(item);
            return new ResponseUpdate(item.Id);
        }

        /// <summary>
        /// Gets one item; an unknown id throws.
        /// </summary>
        [HttpGet("{id}")]
        public ResponseList<Item> Get(Guid id)
        {
            var item = Items.FirstOrDefault(x => x.Id == id) ?? throw new KeyNotFoundException($"Item {id} was not found.");
            return new ResponseList<Item>(new List<Item> { item });
        }

        /// <summary>
        /// CustomAuthHandler has already challenged the OAuth scheme; the redirect stands.
        /// </summary>
        [HttpGet("/v1/auth/fb/oa")]
        [HttpGet("/v1/auth/gg/oa")]
        public IActionResult OAuth()
        {
            return new EmptyResult();
        }
    }
}

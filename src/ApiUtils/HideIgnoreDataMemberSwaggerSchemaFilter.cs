/*
 * Swashbuckle schema filter that removes from a generated OpenAPI schema every property whose CLR
 * property on the described type carries [IgnoreDataMember]. It finds those properties by
 * reflection on context.Type and matches them to schema keys without regard to case.
 */
using Microsoft.OpenApi.Models;
using Swashbuckle.AspNetCore.SwaggerGen;
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace GALREVAN.Framework.ApiUtils
{
    public class HideIgnoreDataMemberSwaggerSchemaFilter : ISchemaFilter
    {
        public void Apply(OpenApiSchema schema, SchemaFilterContext context)
        {
            // Schemas with no property map, such as those for primitives, have nothing to remove.
            if (schema?.Properties == null)
            {
                return;
            }

            var ignoreDataMemberProperties = context.Type.GetProperties()
                .Where(t => t.GetCustomAttribute<IgnoreDataMemberAttribute>()
                            != null);

            foreach (var ignoreDataMemberProperty in ignoreDataMemberProperties)
            {
                // Matching ignores case, so a CLR property Password removes the schema key
                // password; SingleOrDefault throws if two keys differ only by case.
                var propertyToHide = schema.Properties.Keys
                    .SingleOrDefault(x => x.ToLower() ==
                                          ignoreDataMemberProperty.Name.ToLower());

                if (propertyToHide != null)
                {
                    schema.Properties.Remove(propertyToHide);
                }
            }
        }
    }
}

/*
 * Flattens an object graph into entries keyed by name, so a property can be found by its JSON
 * name. The constructor stores the value, and CollectInfo walks it by reflection, adding one
 * JsonPropInfo per leaf (null, a primitive-like value or a list). The lookup methods search these
 * entries and, failing that, the name/value items held in the User Properties or Custom Properties
 * lists. Lookups return null rather than throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using PWInspector.Common.Util;
using System.Collections;

namespace MiroRel.Util
{
    public class JsonInfoCollector
    {
        public JsonInfoCollector(object v)
        {
            Info = new Dictionary<string, JsonPropInfo>();
            Update(v);
        }

        public object Value { get; set; }
        Dictionary<string, JsonPropInfo> Info { get; set; }
        
        public List<JsonPropInfo> ToList()
        {
            return new List<JsonPropInfo>(Info.Values);
        }

        /// <summary>
        /// Scans the entries for one whose PropName equals jsonId. If none matches, it searches the
        /// custom property lists for customPropName, and a null customPropName ends the search with
        /// null.
        /// </summary>
        public JsonPropInfo GetInfoFromJsonId(string jsonId, string customPropName = null)
        {
            JsonPropInfo info = null; 
            try
            {
                info = Info.FirstOrDefault(x => x.Value.PropName == jsonId).Value;
                if (info == null)
                {
                    info = GetInfoFromCustomProps(customPropName);
                }
            }
            catch (Exception) { }

            return info;
        }

        public JsonPropInfo GetInfoFromJsonName(string jsonName)
        {
            JsonPropInfo info = null;

            try
            {
                info = Info[jsonName];
            }
            catch (KeyNotFoundException)
            {
                // A missing key is retried as a custom property name, so leaf JSON names and
                // custom property names share one lookup.
                info = GetInfoFromCustomProps(jsonName);
            }
            catch (Exception) { }

            return info;
        }

        public JsonPropInfo GetInfoFromCustomProps(string property)
        {
            if (property == null)
            {
                return null;
            }

            // User Properties is searched before Custom Properties, so a name present in both
            // resolves to the user property.
            JsonPropInfo info = TryGetCustomInfoFromJsonName("User Properties", property);
            if (info == null)
            {
                info = TryGetCustomInfoFromJsonName("Custom Properties", property);
            }
            return info;
        }

        private JsonPropInfo TryGetCustomInfoFromJsonName(string propName, string jsonName)
        {
            JsonPropInfo info = null;
            try
            {
                // This entry exists only when a direct property of the root has that JSON name,
                // since only top-level leaves are keyed by their bare name.
                JsonPropInfo customPropInfo = Info[propName];
                if (customPropInfo == null)
                {
                    return null;
                }

                IList list = customPropInfo.Value as IList;
                foreach (var obj in list)
                {
                    // Each list item's Name and Value are read by reflection as text. A later item
                    // with the same name overwrites an earlier match, and a failure partway
                    // through returns any match already found.
                    var objName = obj.GetType().GetProperty("Name").GetValue(obj, null).ToString();
                    var objValue = obj.GetType().GetProperty("Value").GetValue(obj, null).ToString();
                    if (objName.ToString() == jsonName)
                    {
                        info = new JsonPropInfo() { JsonName = objName, PropName = objName, Value = objValue };
                    }
                }
            }
            catch (Exception) { }
            return info;
        }

        private void Update(object v)
        {
            Value = v;
            CollectInfo();
        }

        private void CollectInfo()
        {
            Info.Clear();
            CollectInfo(String.Empty, String.Empty, String.Empty, String.Empty, Value, Info);
        }

        private void CollectInfo(string parentName, string parentJsonName, string jsonName, string propName, object value, Dictionary<string, JsonPropInfo> storage)
        {
            // Lists are leaves and are never descended into, so their items get no entries of
            // their own.
            if (IsPrimitive(value) || value is IList)
            {
                // Keys join only the immediate parent's JSON name and the leaf's with a space, and
                // PropName joins the two CLR names with a dot. For example, leaf b under a gets
                // key "a b", while leaf c under b under a gets key "b c", dropping a.
                var currentParentJsonName = String.IsNullOrEmpty(parentJsonName) ? jsonName : parentJsonName + " " + jsonName;
                var currentParentName = String.IsNullOrEmpty(parentName) ? propName : parentName + "." + propName;

                // Skips unnamed leaves, which only occurs when the root value is itself a leaf.
                if (!String.IsNullOrEmpty(currentParentJsonName))
                {
                    // The first leaf to claim a key keeps it; later leaves with the same key are
                    // skipped.
                    if (!Info.ContainsKey(currentParentJsonName))
                    {
                        var propertyInfo = new JsonPropInfo()
                        {
                            JsonName = currentParentJsonName,
                            PropName = currentParentName,
                            Value = value
                        };

                        Info.Add(currentParentJsonName, propertyInfo);
                    }
                }
            }
            else
            {
                var properties = value.GetType().GetProperties();

                foreach (var prop in properties)
                {
                    var subVal = prop.GetValue(value);
                    var subJsnName = prop.JsonPropName();
                    var subPropName = prop.Name;

                    CollectInfo(propName, jsonName, subJsnName, subPropName, subVal, storage);
                }
            }
        }

        private bool IsPrimitive(object value)
        {
            if (value == null)
            {
                return true;
            }

            var type = value.GetType();
            // Besides CLR primitives, strings, DateTime, decimal, Guid and enums count as leaves,
            // and other structs are descended into.
            if (type.IsPrimitive || value is string || value is String || type == typeof(DateTime) || type == typeof(DateTime?) || type == typeof(decimal) || type == typeof(Guid) || type.IsEnum)
            {
                return true;
            }
            return false;
        }
    }
}

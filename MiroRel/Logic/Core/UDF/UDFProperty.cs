/*
 * Resolves a dotted property path against an object, one segment at a time, through
 * Objects.HasProp. HasValue recurses into each intermediate value, and GetValue calls it and
 * discards its success flag.
 */
using LanroVel.Inspector;
using PWInspector.Common.Util;
using MiroRel.Logic.Util;
using System.Collections.Generic;
using System.Linq;
using Log = MiroRel.Util.Log;

namespace MiroRel.Logic.Core.UDF
{
	class UDFProperty
	{
		public static object GetValue(string id, object obj)
		{
			object value = null;
			HasValue(id, obj, out value);

			return value;
		}

		public static bool HasValue(string id, object obj, out object value)
		{
			// Only Project and Piece targets have their path passed through
			// UserProperties.ConvertName.
			var newId = obj is Project || obj is Piece ? UserProperties.ConvertName(id) : id;

			var result = false;
			var indexOf = newId.IndexOf('.');
			value = null;

			if (obj == null)
			{
				return false;
			}

			if (indexOf > -1)
			{
				var prop = newId.Substring(0, indexOf);
				var nextProps = newId.Substring(indexOf + 1);
				object value1 = null;
				result = Objects.HasProp(obj, prop, out value1);

				if (result)
				{
					// A custom property list ends the walk, and the rest of the path is matched
					// whole against Name, so "X.a.b" looks for a property named "a.b".
					if (value1 is List<CustomProperty>)
					{
						var final = ((List<CustomProperty>)value1).FirstOrDefault(e => e.Name == nextProps);
						if (final != null)
						{
							value = final.Value;
						}
						else
						{
							result = false;
						}
					}
					else if (value1 == null)
					{
						// A null intermediate value still reports success, with a null value.
						value = null;
					}
					else
					{
						result = HasValue(nextProps, value1, out value);
					}
				}
			}
			else
			{
				result = Objects.HasProp(obj, newId, out value);
				if (value is System.DateTime)
				{
					// A DateTime at the end of the path is returned in local time.
					value = ((System.DateTime)value).ToLocalTime();
				}
			}

			return result;
		}
	}
}

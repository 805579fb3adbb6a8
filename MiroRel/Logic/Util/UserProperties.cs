using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
namespace MiroRel.Logic.Util
{
    [ExcludeFromCodeCoverage]
    public class UserProperties
    {
        /// <summary>
        /// Current prefix for user property names; DeprecatedName is the older prefix, read as the
        /// same thing.
        /// </summary>
        public static string DefaultName
        {
            get => "UserProperties";
        }

        public static string DeprecatedName
        {
            get => "CustomProperties";
        }

        /// <summary>
        /// We have to map the navigation parameters and the original Property address, this method use a prefix to allocate in the 
        /// right Dictionary (UserProperties.{nameId} or CustomProperties.{nameId}).
        /// </summary>
        private static Dictionary<string, string> Names { get; set; }

        /// <summary>
        /// Returns the right navigation parameter.
        /// </summary>
        /// <param name="name">UserProperties.CustomerName, CustomProperties.SerialNumber or None of the dictionary PolyWorks.CustomerName</param>
        /// <returns></returns>
        public static string GetParamName(string name)
        {
            // Rebuilds the table on every call.
            AssignNames();

            int index = name.IndexOf('.');

            string rootKey = index > -1 ? name.Substring(0, index) : name;
            string nameId = index > -1 ? name.Substring(index + 1) : "";

            if (rootKey == DefaultName)
                return nameId;

            if (rootKey == DeprecatedName)
                return nameId;

            var result = Names.FirstOrDefault(e => e.Key == name).Value;

            return result ?? name;

        }

        /// <summary>
        /// Returns the right name for navigation parameter UserProperties case.
        /// </summary>
        public static string ConvertName(string name)
        {
            AssignNames();

            int index = name.IndexOf('.');

            string rootKey = index > -1 ? name.Substring(0, index) : name;
            string nameId = index > -1 ? name.Substring(index + 1) : "";


            var result = Names.FirstOrDefault(e => e.Key == name).Value;

            if (rootKey == DefaultName)
                return name;

            if (rootKey == DeprecatedName)
                return $"{DefaultName}.{nameId}";

            if (result == null)
                return name;

            return $"{DefaultName}.{result}";

        }

        /// <summary>
        /// The method filled dictionaries for the Navigation parameters case.
        /// </summary>
        private static void AssignNames()
        {
            // Keys are navigation parameter names and values the matching display names.
            Names = new Dictionary<string, string>();

            Names["CustomerName"] = "Customer name";
            Names["DrawingNumber"] = "Part drawing number";
            Names["Organization"] = "Organization";
            Names["PartName"] = "Part name";
            Names["PartNumber"] = "Part number";
            Names["ProductionOrder"] = "Production order";
            Names["Device"] = "Device";
            Names["Email"] = "E-Mail address";
            Names["Operator"] = "Operator name";
            Names["OrderNumber"] = "Order number";
            Names["SerialNumber"] = "Serial number";

        }


    }
}

/*
 * Copies field values from an Entity returned by the API into an SDK data object, rewriting each
 * value's text according to the schema type of its property. For each RollbaseField in the list
 * whose name is found in the entity's fields, it takes the matching DataField and changes its text
 * by type: dates become round-trip ISO 8601 strings, booleans become "true" or "false", duration
 * values become a total of milliseconds, and reminder values are cut to their leading number. Any
 * other value is kept as plain text. The result is then added to the destination as a property
 * assignment under the field name. The private helpers below split underscore-suffixed names and
 * map postfixes such as "id" or "name" to reference members.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Allador.IntegrationTools.RBACConnector.RollbaseApi;
using System.Globalization;
using TISDK = RALVANO.IntegrationToolSDK;

namespace Allador.IntegrationTools.RBACConnector.Helpers
{
    public static class OutputFieldTransferHelper
    {




        /// <summary>
        /// Only properties that are RollbaseField instances are copied; other kinds are passed
        /// over. Assignments are added in the order of propertiesList.
        /// </summary>
        public static void TransferFieldValuesFromEntityIntoDataObject(IEnumerable<RollbaseProperty> propertiesList, Entity entityObject, TISDK.ResponseObject responseObject, TISDK.DataObject destinationDataObject, SchemaHelper outputSchemaHelper, OperationProcessorHelper operationProcessorHelper)
        {
            foreach (var property in propertiesList)
            {

                if (property  is RollbaseField)
                {
                    var rollbaseField = property as RollbaseField;
                    var fieldName = rollbaseField.FieldName;
                    if (entityObject.Fields.Contains(fieldName))
                    {
                        
                        // If several DataFields share the name, only the first one is used.
                        DataField inputField = entityObject.Fields.FirstOrDefault(field => field.name == fieldName);

                        string output = null;

                        // Date handling
                        if (rollbaseField.FieldType == "dateTime" && !string.IsNullOrEmpty(inputField.value))
                        {
                            DateTime dateValue;
                            try
                            {
                                // First tries the exact format from
                                // operationProcessorHelper.DateFormat. When the text does not
                                // match it, a general invariant parse is used instead, and a
                                // FormatException from that parse goes to the caller.
                                dateValue = DateTime.ParseExact(inputField.value, operationProcessorHelper.DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None);
                            }
                            catch (FormatException)
                            {
                                dateValue = DateTime.Parse(inputField.value, CultureInfo.InvariantCulture);
                            }
                            // The "o" pattern gives the ISO 8601 round-trip form with seven
                            // fractional-second digits, so the output is the same whichever input
                            // format was parsed.
                            output = dateValue.ToString("o");
                        }

                        // Boolean handling
                        else if (rollbaseField.FieldType == "boolean")
                        {
                            bool booleanValue;
                            // "0" and "1" are checked first because Convert.ToBoolean only accepts
                            // "True" or "False" text (case-insensitive) and throws FormatException
                            // on other strings. A null value yields false.
                            if (inputField.value == "0")
                            {
                                booleanValue = false;
                            }
                            else if (inputField.value == "1")
                            {
                                booleanValue = true;
                            }
                            else
                            {
                                booleanValue = Convert.ToBoolean(inputField.value);
                            }

                            output = booleanValue ? "true" : "false";

                        }
                       

                        // Type handling
                        else if (rollbaseField.FieldType == "long")
                        {                           
                            // Duration values may be plain millisecond counts or readable text.
                            // Empty or null input is passed through unchanged.
                            if (rollbaseField.RollbaseFieldType == "DurationSelect")
                            {
                                if (string.IsNullOrEmpty(inputField.value))
                                {
                                    output = inputField.value;
                                }
                                else
                                {
                                    long durationMilliseconds = 0;
                                    // If is just numbers we are lucky
                                    if (!Int64.TryParse(inputField.value, out durationMilliseconds))
                                    {
                                        // The text is read as "<number> <unit>" pairs. For
                                        // example, "2 days 3 hrs" gives the tokens [2, days, 3,
                                        // hrs], so 2*86400000 + 3*3600000 = 183600000
                                        // milliseconds.
                                        string[] duration = Convert.ToString(inputField.value).Split(' ');
                                        // we have "<number> <unit>" pairs, convert them ourselves
                                        for (int i = 0; i < duration.Length; i = i + 2)
                                        {
                                            long multi;
                                            switch (duration[i + 1])
                                            {
                                                case "days":
                                                    // 1000*60*60*24 is 86,400,000, which is worked out
                                                    // in int arithmetic and still fits.
                                                    multi = 1000 * 60 * 60 * 24;
                                                    break;
                                                case "hrs":
                                                    multi = 1000 * 60 * 60;
                                                    break;
                                                case "min":
                                                    multi = 1000 * 60;
                                                    break;
                                                default:
                                                    // A unit that is not recognised is counted as
                                                    // milliseconds, with a multiplier of 1.
                                                    multi = 1;
                                                    break;
                                            }
                                            durationMilliseconds += long.Parse(duration[i]) * multi;
                                        }
                                    }
                                    output = durationMilliseconds.ToString();
                                }
                            }
                            else if (rollbaseField.RollbaseFieldType == "ReminderSelect")
                            {
                                // 90 days 
                                string[] duration = Convert.ToString(inputField.value ?? string.Empty).Split(' ');
                                // Take the Reminder days
                                string remind = inputField.value == null ? null : duration[0];
                                // For a reminder such as "90 days" only the first token, "90", is
                                // kept. A null value stays null.
                                output = remind;
                            }
                            else
                            {
                                // Well just go with ToString()
                                output = Convert.ToString(inputField.value);
                            }

                        }
                        else
                        {
                            // Just go with ToString()
                            output = Convert.ToString(inputField.value);                            

                        }


                        // IncludePropertyForEmptyString always returns true, so null and empty
                        // outputs are assigned as well.
                        if (IncludePropertyForEmptyString || !String.IsNullOrEmpty(output))
                        {
                            destinationDataObject.AddPropertyAssignment(rollbaseField.FieldName, output);
                        }

                    }
                }
            }
        }




        /// <summary>
        /// Tells which part of a related entity reference a suffixed property carries.
        /// </summary>
        enum EntityReferenceFieldMember
        {
            Unknown,
            IdField,
            NameField,
            LogicalNameField
        }

        /// <summary>
        /// The match is exact and case-sensitive. Any other postfix, including an empty one, maps
        /// to Unknown.
        /// </summary>
        static EntityReferenceFieldMember GetEntityReferenceMemberFromPostfix(string postfix)
        {
            switch (postfix)
            {
                case "id":
                    return EntityReferenceFieldMember.IdField;
                case "name":
                    return EntityReferenceFieldMember.NameField;
                case "logicalname":
                    return EntityReferenceFieldMember.LogicalNameField;
                default:
                    return EntityReferenceFieldMember.Unknown;
            }
        }


        /// <summary>
        /// Splits at the last underscore, so underscores earlier in the name stay in the prefix.
        /// For example, "account_owner_id" gives prefix "account_owner" and postfix "id". With no
        /// underscore it returns false and both outputs are empty.
        /// </summary>
        static bool SplitAtLastUnderscore(string input, out string prefix, out string postfix)
        {
            StringBuilder sb = new StringBuilder();
            string[] parts = input.Split('_');
            bool prefixCompleted = false;
            int count = parts.Count();
            int index = 0;
            prefix = string.Empty;
            postfix = string.Empty;

            if (count < 2)
            {
                return false;
            }


            foreach (var part in parts)
            {
                if (!prefixCompleted)
                {
                    sb.Append(part);
                    // Every part except the last gets a trailing underscore; the part before the
                    // last one ends the prefix.
                    if (index < count - 2)
                    {
                        sb.Append("_");
                        index++;
                    }
                    else
                    {
                        prefix = sb.ToString();
                        prefixCompleted = true;
                    }
                }
                else
                {
                    postfix = part;
                }
            }                        
            return true;
        }


        static bool IncludePropertyForEmptyString
        {
            get
            {                
                return true;
            }
        }
    }
}

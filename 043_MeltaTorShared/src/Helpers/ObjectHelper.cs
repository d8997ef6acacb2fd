/*
 * Gathers reflection and serialization utilities for objects, plus a small cache tied to a
 * revision number. The cache and the revision counter are static and shared by all callers.
 * IncrementRevision advances the counter and drops every cached entry, so data stored with
 * CacheRevisionData is returned by GetCachedRevisionData only until the next increment. The
 * field-level copy and compare methods require both objects to have the same runtime type and walk
 * its type hierarchy up to object through private recursive helpers, while the property-level
 * methods match properties by name across possibly different types.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Reflection;

namespace MeltaTor.Shared.Helpers
{
    public static class ObjectHelper
    {
    	private static uint _runRevision = 0;

    	/// <summary>
    	/// Keys use default string equality, so they are case-sensitive.
    	/// </summary>
    	private static Dictionary<string, object> _objectCache = new Dictionary<string, object>();

    	/// <summary>
		/// Revison, that is incremented every refresh of the gui of the device
		/// </summary>
		public static uint Revision
		{
			get
			{
				return _runRevision;
			}
		}
    	
    	
		/// <summary>
		/// Known by user, access-only-field
		/// </summary>
		public static void IncrementRevision()
		{
			_runRevision++;
			_objectCache = new Dictionary<string, object>(); // clear cache every refresh
		}

		/// <summary>
		/// key = description, data = data
		/// known by user
		/// </summary>
		public static void CacheRevisionData(string key, object data)
		{
			TraceHelper.Debug(string.Format("called, key: ->{0}<-", key));
			// A duplicate key overwrites the stored value; a null key makes the dictionary throw.
			if(_objectCache.ContainsKey(key))
			{
				_objectCache[key] = data;
			}
			else
			{
				_objectCache.Add(key, data);
			}
		}

		/// <summary>
		/// TData is data
		/// key = description, Value is data
		/// known by user
		/// </summary>
		public static bool GetCachedRevisionData<TData>(string key, out TData data)
		{
			TraceHelper.Debug(string.Format("called, key: ->{0}<-", key));
			bool retVal;
			if(!_objectCache.ContainsKey(key))
			{
				data = default(TData);
				retVal = false;
			} 
			else 
			{
				// The stored object is cast, not converted, so reading it as a different type than
				// was stored throws InvalidCastException. For example, an int cached and then read
				// as long fails here.
				data = (TData)_objectCache[key];
				retVal = true;
			}
			TraceHelper.Debug(string.Format("called, return: ->{0}<-", retVal));
			return retVal;
		}
    	
        /// <summary>
        /// Deep copy of an object through binary serialization.
        /// </summary>
        public static T CloneBin<T>(T readObject)
        {
            // Every object in the graph must be serializable for BinaryFormatter, otherwise
            // Serialize throws. The stream is rewound because Serialize leaves its position at the
            // end, where Deserialize would find nothing to read.
            using (System.IO.Stream memStream = new System.IO.MemoryStream())
            {
                var binFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                binFormatter.Serialize(memStream, readObject);
                memStream.Seek(0, System.IO.SeekOrigin.Begin);

                T result = (T)binFormatter.Deserialize(memStream);
                return result;
            }
        }

        /// <summary>
        /// Dumps the properties.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <returns></returns>
        public static string DumpProperties(object source)
        {
            // Output starts with the type's full name, followed by one line per readable public
            // property, such as "PROPDUMP: Count: 3". A getter that throws, including an indexer
            // called here without index arguments, is shown as {##EXCEPTION: type##}, and a null
            // value as {##NULL##}.
            StringBuilder sb = new StringBuilder(source.GetType().FullName);
            foreach (PropertyInfo pi in source.GetType().GetProperties())
            {
            	if(pi.CanRead)
            	{
	                object val = "";
	                try
	                {
	                    val = pi.GetValue(source, null);
	                }
	                catch (Exception e)
	                {
	                    val = string.Format("{{##EXCEPTION: {0}##}}", e.GetType().FullName);
					}
	                val = val != null ? val : "{##NULL##}";
	                sb.Append(System.Environment.NewLine);
	                string print = string.Format("PROPDUMP: {0}: {1}", pi.Name, val);
	                sb.Append(print);
            	}
            	else
            	{
            		sb.Append("PROP: " + pi.Name + " is not readable");
            	}
           	}
            return sb.ToString();
        }

        /// <summary>
        /// Dumps the differences.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="destination">The destination.</param>
        /// <returns></returns>
        public static string DumpDifferences(object source, object destination)
        {
            System.Type sourceType = source.GetType();
            System.Type destinationType = destination.GetType();

            StringBuilder sb = new StringBuilder();
            // Only properties that exist by name on both objects are compared; a destination
            // without the property is skipped silently. An exception in this step is logged and
            // the loop moves on to the next property.
            foreach (PropertyInfo srcPropInfo in sourceType.GetProperties())
            {
            	try
            	{
	                var dstPropInfo = destinationType.GetProperty(srcPropInfo.Name);
	                if (dstPropInfo == null)
	                {              
	                    continue;
	                }
	                if (srcPropInfo.CanRead && dstPropInfo.CanRead)
	                {
	                    object srcVal = "";
	                    object dstVal = "";
	                    try
	                    {
	                        srcVal = srcPropInfo.GetValue(source, null);
	                    }
	                    catch (Exception e)
	                    {
	                        srcVal = string.Format("{{##EXCEPTION: {0}##}}", e.GetType().FullName);
	                    }
	                    try
	                    {
	                        dstVal = dstPropInfo.GetValue(destination, null);
	                    }
	                    catch (Exception e)
	                    {
	                        dstVal = string.Format("{{##EXCEPTION: {0}##}}", e.GetType().FullName);
	                    }
	                    
	                    // Values are compared with Equals, so two distinct instances of a
	                    // reference type without an Equals override count as different even when
	                    // their contents match. Two getters that throw the same exception type
	                    // produce equal marker strings and count as equal.
	                    if(!checkIfEqual(srcVal, dstVal))
	                    {
	                        srcVal = srcVal != null ? srcVal : "{##NULL##}";
	                        dstVal = dstVal != null ? dstVal : "{##NULL##}";
	                        sb.Append(System.Environment.NewLine);
	                        string print = string.Format("PROP: {4} - SRC({0}): ->{1}<- DST({2}): ->{3}<-", srcPropInfo.PropertyType.FullName, srcVal, 
	                                                     dstPropInfo.PropertyType.FullName, dstVal, dstPropInfo.Name);
	                        sb.Append(print);
	                    }
	            	}
	            	else
	            	{
	            		sb.Append("PROP: " + srcPropInfo.Name + " is not readable");
	            	}
            	}
            	catch(Exception e)
            	{
            		TraceHelper.Error(string.Format("ObjectHelper.DumpDifferences failed for the property {0}", srcPropInfo.Name));
            		TraceHelper.Error(e.ToString());
            	}
            }

            string differences = sb.ToString();
            // With no differing property the result ends in NO CHANGES; otherwise it ends in
            // STORAGE DIFFERENCE FOUND followed by one PROP line per difference.
            return string.Format("DIFFERENCES: SRC:{0} DST:{1} - RES: {2}", source.ToString(), destination.ToString(), 
                                 string.IsNullOrEmpty(differences) ? "NO CHANGES" : " STORAGE DIFFERENCE FOUND" + differences );
        }

        /// <summary>
        /// The copy is created from readObject's runtime type, which needs its own public
        /// parameterless constructor, so a derived type without one throws here despite the new()
        /// constraint on T. Fields are then assigned as is, so reference fields are shared with the
        /// original.
        /// </summary>
        public static T CloneFields<T>(T readObject) where T : new()
        {
            T result = (T) Activator.CreateInstance(readObject.GetType());
            RewriteObjectFields(readObject, result);
            return result;
        }

        /// <summary>
        /// Extension for 'Object' that copies the properties to a destination object.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="destination">The destination.</param>
        public static void RewriteObjectProps(object source, object destination)
        {
            System.Type sourceType = source.GetType();
            System.Type destinationType = destination.GetType();


            // Properties are matched by name only, with no type check. A value whose type does not
            // fit the destination property makes SetValue throw, which is not caught and stops the
            // copy midway.
            foreach (PropertyInfo srcPropInfo in sourceType.GetProperties())
            {
                System.Reflection.PropertyInfo dstPropInfo = destinationType.GetProperty(srcPropInfo.Name);
                if (dstPropInfo == null)
                {
                    continue;
                }
                if (srcPropInfo.CanRead && dstPropInfo.CanWrite)
                {
                    dstPropInfo.SetValue(destination, srcPropInfo.GetValue(source, null), null);
                }
            }
        }

        public static bool EqualObjectsFields(object source, object destination, List<Type> skipTypes)
        {
            Type sourceType = source.GetType();
            Type destinationType = destination.GetType();

            // Both objects must have the exact same runtime type, and a subclass does not count;
            // otherwise InvalidCastException is thrown before any field is read.
            if (sourceType != destinationType)
            {
                throw new InvalidCastException();
            }

            return equalObjectFields(source, destination, sourceType, skipTypes);
        }

        /// <summary>
        /// Extension for 'Object' that copies the fields to a destination object.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="destination">The destination.</param>
        public static void RewriteObjectFields(object source, object destination)
        {
            Type sourceType = source.GetType();
            Type destinationType = destination.GetType();

            if (sourceType != destinationType)
            {
                throw new InvalidCastException();
            }

            rewriteObjectFields(source, destination, sourceType);
        }

        /// <summary>
        /// returns the distinct list of source parameter
        /// </summary>
        public static List<T> Distinct<T>(List<T> listToDistinct)
        {
            // Keeps the first occurrence of each item in its original order, using default
            // equality; for example, [3, 1, 3, 2, 1] gives [3, 1, 2]. Each Contains call scans the
            // result list, so the cost grows with the square of the list length.
            List<T> distinctList = new List<T>();
            foreach (T t in listToDistinct)
            {
                if (!distinctList.Contains(t))
                {
                    distinctList.Add(t);
                }
            }

            return distinctList;
        }

        /// <summary>
        /// Compares one level of the hierarchy, then recurses into the base type until object is
        /// reached. GetFields at a level returns that type's private fields plus the accessible
        /// inherited ones, so each private field is visited at the level that declares it.
        /// </summary>
        private static bool equalObjectFields(object source, object destination, Type type, List<Type> skipTypes)
        {
            /* base case */
            if (typeof(object) == type)
            {
                return true;
            }

            bool skip = false;
            // A type in skipTypes only skips the comparison at that level, and the recursion still
            // compares its base types. An empty list skips nothing.
            foreach (Type skipType in skipTypes)
            {
                skip = (type == skipType);
                if (skip)
                {
                    break;
                }
            }

            if (!skip)
            {
                const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
                FieldInfo[] sourceFields = type.GetFields(Flags);
                foreach (FieldInfo sourceFieldInfo in sourceFields)
                {
                    FieldInfo destFieldInfo = type.GetField(sourceFieldInfo.Name, Flags);
                    if (destFieldInfo == null)
                    {
                        continue;
                    }

                    object srcVal = sourceFieldInfo.GetValue(source);
                    object dstVal = sourceFieldInfo.GetValue(destination);

                    // Returns false at the first differing field, leaving the remaining fields and
                    // the base levels unchecked.
                    if (!checkIfEqual(srcVal, dstVal))
                    {
                        return false;
                    }
                }
            }

            return equalObjectFields(source, destination, type.BaseType, skipTypes);
        }

		/// <summary>
		/// used to cecheck if two values are equal
		/// </summary>
		/// <param name="valSource"></param>
		/// <param name="valDestination"></param>
		/// <returns></returns>
		private static bool checkIfEqual(object valSource, object valDestination)
		{
			// Two nulls are equal, and a null against a non-null is not. Otherwise the source's
			// Equals decides, so a boxed 5 as int and a boxed 5 as long are not equal.
			if(valSource == null && valDestination == null)
			{
				return true;
			} else if(valSource != null && valDestination == null)
			{
				return false;
			} else if(valSource == null && valDestination != null)
			{
				return false;
			} else if (valSource != null && !valSource.Equals(valDestination))
			{
				return false;
			}
			return true;
		}
        /// <summary>
        /// Copies every instance field declared or visible at this level, then recurses into the
        /// base type, stopping at object.
        /// </summary>
        private static void rewriteObjectFields(object source, object destination, Type type)
        {
            /* base case */
            if (typeof(object) == type)
            {
                return;
            }

            const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

            FieldInfo[] sourceFields = type.GetFields(Flags);
            foreach (FieldInfo sourceFieldInfo in sourceFields)
            {
            	try
            	{
	                FieldInfo destFieldInfo = type.GetField(sourceFieldInfo.Name, Flags);
	                if (destFieldInfo == null)
	                {
	                	System.Diagnostics.Trace.Assert(false, "rewriteObjectFields  - destFielfInfo is null" + sourceFieldInfo.Name);
	                	TraceHelper.Error(string.Format("The following field has not been copied: {0} in type {1}",sourceFieldInfo.Name, type.ToString()));
	                    continue;
	                }
	                
	                // Each value is written and then read back, and a mismatch is reported through
	                // Trace.Assert. An exception for one field is logged, and the remaining fields
	                // are still copied.
	                object srcVal = sourceFieldInfo.GetValue(source);
	                destFieldInfo.SetValue(destination, srcVal);
	                object dstVal = destFieldInfo.GetValue(destination);
	                if(!checkIfEqual(srcVal, dstVal))
	                {
	                	System.Diagnostics.Trace.Assert(false, "rewriteObjectFields  - values are different is null" + sourceFieldInfo.Name);
	                	System.Diagnostics.Trace.Assert(false, string.Format("rewriteObjectFields - different fields values name: {0} SrcVal: {1} DstVal: {2}", 
	                	                                  sourceFieldInfo.Name,
	                	                                  srcVal,
	                	                                  dstVal));
	                }
            	} 
            	catch(Exception e)
            	{
            		TraceHelper.Error(string.Format("ObjectHelper.rewriteObjectFields failed for the field {0}", sourceFieldInfo.Name));
            		TraceHelper.Error(e.ToString());
            	}
            }
            rewriteObjectFields(source, destination, type.BaseType);
        }


    }
}

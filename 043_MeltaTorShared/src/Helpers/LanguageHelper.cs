using System;
using System.Reflection;
using System.Diagnostics;

namespace MeltaTor.Shared.Helpers
{


	/// <summary>
	/// Typed shortcut for describing members of TType.
	/// </summary>
	public class LanguageHelper<TType> : LanguageHelper
	{
		public LanguageHelper()
			: base(typeof(TType))
		{

		}
	}

	/// <summary>
	/// Utility for language handling
	/// Allows to read attributes from classes
	/// Reading a description from a method or property or any class member
	/// Example:
	///	MethodInfo mi = typeof(filterAndExceptions).GetMethod("rescheduleTaskForTomorrow", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
	/// </summary>
	public class LanguageHelper
	{
		System.Type _type;

		public LanguageHelper(object obj)
			: this(obj.GetType())
		{
			
		}

		/// <summary>
		/// A null type is rejected here so every lookup can rely on _type.
		/// </summary>
		public LanguageHelper(System.Type type)
		{
			if(type == null)
			{
				throw new System.ArgumentException("LanguageHelper - null type");
			}

			_type = type;
		}


		/// <summary>
		/// Throws when no method of that name exists; if several overloads share the name,
		/// reflection throws an ambiguity error instead.
		/// </summary>
		public string GetDisplayDescription(string operationName)
		{
			MethodInfo methodInfo = _type.GetMethod(operationName, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
			if(methodInfo == null)
			{
				throw new System.ArgumentException(string.Format("Operation Name {0} not found in the type {1}", operationName, _type.FullName));
			}

			return GetDisplayDescription(methodInfo);
		}

		/// <summary>
		/// Examines the stack frames in order
		/// and returns the first display description that is not empty
		/// </summary>
		/// <param name="frames"></param>
		/// <returns></returns>
		public static string GetFirstDescription(StackFrame[] frames)
		{
			// Frames with no description leave this empty or null; with no frames at all the
			// result is "".
			string lastDescr = "";
			
			for(int i = 0; i < frames.Length; i ++)
			{
				StackFrame frame = frames[i];
				lastDescr = LanguageHelper.GetDisplayDescriptionPure(frame.GetMethod());
				if(!string.IsNullOrEmpty(lastDescr))
				{
					break;
				}
			}
			return lastDescr;
		}

		/// <summary>
		/// Returns the text of the first DisplayDescriptionAttr, inherited ones included, or null
		/// when there is none.
		/// </summary>
		public static string GetDisplayDescriptionPure(MethodBase methodInfo)
		{
			foreach(object attribute in methodInfo.GetCustomAttributes(true))
			{
				MeltaTor.Shared.Attributes.DisplayDescriptionAttr attr = attribute as MeltaTor.Shared.Attributes.DisplayDescriptionAttr;
				if(attr != null)
				{
					return attr.Text;
				}
			}
			return null;
		}
		/// <summary>
		/// Returns description of method with attribute DisplayDescription,
		/// the full method name when no attribute is defined,
		/// or empty string when reading fails
		/// </summary>
		/// <param name="methodInfo"></param>
		/// <returns></returns>
		public static string GetDisplayDescription(MethodBase methodInfo)
		{
			try
			{
				string disp = GetDisplayDescriptionPure(methodInfo);
				if(!string.IsNullOrEmpty(disp))
				{
					return disp;
				}

				// Fallback format, for example "Namespace.Type::Method".
				return string.Format("{0}::{1}", methodInfo.DeclaringType.FullName, methodInfo.Name);
			}
			catch(Exception e)
			{
				TraceHelper.Error("LanguageHelper::GetDisplayDescription failed: " + e.ToString());
				return "";
			}
		}
	}
}

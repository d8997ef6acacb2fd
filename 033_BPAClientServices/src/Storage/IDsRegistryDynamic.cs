/*
 * Declares the dynamic-dispatch members of System.Dynamic.DynamicObject (binder-based Try*
 * methods, GetDynamicMemberNames, GetMetaObject), plus a string indexer and a SetStorage method
 * taking an IDsRegistry.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Dynamic;
namespace BPAClientServices.Storage
{
	public interface IDsRegistryDynamic
	{
		/// <summary>
		/// Attaches the IDsRegistry that backs the dynamic members.
		/// </summary>
		void SetStorage (IDsRegistry storage);
		bool TryGetMember (GetMemberBinder binder, out object result);
		bool TrySetMember (SetMemberBinder binder, object value);
		/// <summary>
		/// Offers string-keyed access to the same named values that TryGetMember and TrySetMember
		/// reach through binders.
		/// </summary>
		object this [string propName] { get; set; }
		bool TryDeleteMember (DeleteMemberBinder binder);
		bool TryInvokeMember (InvokeMemberBinder binder, object [] args, out object result);
		bool TryConvert (ConvertBinder binder, out object result);
		bool TryCreateInstance (CreateInstanceBinder binder, object [] args, out object result);
		bool TryInvoke (InvokeBinder binder, object [] args, out object result);
		bool TryBinaryOperation (BinaryOperationBinder binder, object arg, out object result);
		bool TryUnaryOperation (UnaryOperationBinder binder, out object result);
		bool TryGetIndex (GetIndexBinder binder, object [] indexes, out object result);
		bool TrySetIndex (SetIndexBinder binder, object [] indexes, object value);
		bool TryDeleteIndex (DeleteIndexBinder binder, object [] indexes);
		IEnumerable<string> GetDynamicMemberNames ();
		DynamicMetaObject GetMetaObject (Expression parameter);
	}
}

/*
 * Records the runtime type of the first value seen that is neither null nor DBNull; later values
 * never change it.
 */
using System;

namespace ZennoRen
{
    public class DataTypeValue
    {
        public Type Value { get; private set; }

        public void OnValue(object value)
        {
            if (Value == null 
                && value != null
                && value != DBNull.Value)
            {
                Value = value.GetType();
            }
        }
    }
}

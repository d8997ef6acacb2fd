/*
 * Stores a variant value as serialized bytes in one of two chunks, plain or encrypted, reached
 * through the four delegates given to the constructor. The isEncrypted flag only chooses the
 * chunk; this class applies no cryptography itself. A value must be read with the same flag it was
 * written with, since the other chunk is never consulted.
 */
using System;

namespace FennoRen.Bpa.BpaApi
{
    internal class VariantVariableValue:IVariantVariableValue
    {
        private readonly Action<byte[]> _setPlainValue;
        private readonly Action<byte[]> _setEncryptedValue;

        private readonly Func<byte[]> _getPlainValue;
        private readonly Func<byte[]> _getEncryptedValue;
        private readonly IVariantSerializer _variantSerializer;

        public VariantVariableValue(
            Action<byte[]> setStreamPlainChunk,
            Action<byte[]> setEncryptedStreamChunk,
            Func<byte[]> getStreamPlainChunk,
            Func<byte[]> getEncryptedStreamChunk,
            IVariantSerializer variantSerializer)
        {
            this._setPlainValue = setStreamPlainChunk;
            this._setEncryptedValue = setEncryptedStreamChunk;

            this._getPlainValue = getStreamPlainChunk;
            this._getEncryptedValue = getEncryptedStreamChunk;
            this._variantSerializer = variantSerializer;
        }

        public object GetValue(bool isEncrypted=false)
        {
            Func<byte[]> getter=null;
            if(isEncrypted)
            {
                getter=this._getEncryptedValue;
            }
            else
            {
                getter=this._getPlainValue;
            }
            byte[] bytesValue = getter();
            object value = this._variantSerializer.Deserialize(bytesValue);
            return value;
        }


        public void SetValue(object value, bool isEncrypted=false)
        {
            // Serialization happens before the chunk is chosen, so a serializer failure leaves
            // both chunks unchanged.
            byte[] bytesValue = this._variantSerializer.Serialize(value);
            Action<byte[]> setter = null;
            if (isEncrypted)
            {
                setter = this._setEncryptedValue;
            }
            else
            {
                setter = this._setPlainValue;
            }
            setter(bytesValue);
        }
    }

}

/*
 * Holds one field's data in a read-only reference set at construction.
 */
#pragma warning disable 1591

namespace DalraRa {

	using MelvitoData;

	public class FieldModel {

		public readonly FieldData Data;

		public FieldModel(
			FieldData data
		) {
			Data = data;
		}
	}

}

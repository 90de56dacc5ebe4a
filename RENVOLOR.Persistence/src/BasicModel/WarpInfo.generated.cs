/*
 * Deserializes WarpInfo from JSON through ReferenceResolvingConverterBase. The constructor hands
 * PropertyDescriptions, which lists each JSON name and type, to the base. ReadPropertyValue
 * switches on an index whose cases follow that array's order, reads a typed value with the base's
 * ReadValue, and assigns it to the target.
 */
#nullable enable annotations

namespace RENVOLOR.Persistence.BasicModel
{
    [global::System.CodeDom.Compiler.GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
    internal sealed class WarpInfoReferenceResolvingConverter : global::RENVOLOR.Persistence.Json.ReferenceResolvingConverterBase<global::RENVOLOR.Persistence.BasicModel.WarpInfo>
    {
        /// <summary>
        /// The ignoredTypes array is passed unchanged to the base together with this type's
        /// property descriptions.
        /// </summary>
        public WarpInfoReferenceResolvingConverter(global::System.Type[] ignoredTypes)
            : base(PropertyDescriptions, ignoredTypes)
        {
        }

        /// <summary>
        /// Index 0 through 5 corresponds to the positions in PropertyDescriptions, so case 1
        /// handles the entry named "gate".
        /// </summary>
        protected override void ReadPropertyValue(
            int index,
            ref global::System.Text.Json.Utf8JsonReader reader,
            global::RENVOLOR.Persistence.BasicModel.WarpInfo target,
            global::System.Text.Json.JsonSerializerOptions options)
        {
            switch (index)
            {
                case 0:
                {
                    var value = global::RENVOLOR.Persistence.Json.ReferenceResolvingConverterBase<global::RENVOLOR.Persistence.BasicModel.WarpInfo>.ReadValue<global::System.Guid>(ref reader, options);
                    target.Id = value;
                    break;
                }

                case 1:
                {
                    var value = global::RENVOLOR.Persistence.Json.ReferenceResolvingConverterBase<global::RENVOLOR.Persistence.BasicModel.WarpInfo>.ReadValue<global::RENVOLOR.Persistence.BasicModel.ExitGate>(ref reader, options);
                    // A null gate is not assigned, so whatever RawGate held before this read is
                    // kept.
                    if (value == null)
                    {
                        break;
                    }

                    // The JSON name "gate" is bound to the RawGate property, not to a property
                    // named Gate.
                    target.RawGate = value;
                    break;
                }

                case 2:
                {
                    var value = global::RENVOLOR.Persistence.Json.ReferenceResolvingConverterBase<global::RENVOLOR.Persistence.BasicModel.WarpInfo>.ReadValue<int>(ref reader, options);
                    target.Index = value;
                    break;
                }

                case 3:
                {
                    var value = global::RENVOLOR.Persistence.Json.ReferenceResolvingConverterBase<global::RENVOLOR.Persistence.BasicModel.WarpInfo>.ReadValue<global::RENVOLOR.Interfaces.LocalizedString>(ref reader, options);
                    target.Name = value;
                    break;
                }

                case 4:
                {
                    var value = global::RENVOLOR.Persistence.Json.ReferenceResolvingConverterBase<global::RENVOLOR.Persistence.BasicModel.WarpInfo>.ReadValue<int>(ref reader, options);
                    target.Costs = value;
                    break;
                }

                case 5:
                {
                    var value = global::RENVOLOR.Persistence.Json.ReferenceResolvingConverterBase<global::RENVOLOR.Persistence.BasicModel.WarpInfo>.ReadValue<int>(ref reader, options);
                    target.LevelRequirement = value;
                    break;
                }

                // Any index beyond the six descriptions throws, so the cases must grow along with
                // the array.
                default:
                    throw new global::System.ArgumentOutOfRangeException(nameof(index), index, null);
            }
        }

        protected override void ReadCollectionItem(
            int index,
            ref global::System.Text.Json.Utf8JsonReader reader,
            global::RENVOLOR.Persistence.BasicModel.WarpInfo target,
            global::System.Text.Json.JsonSerializerOptions options)
        {
            // None of the described properties is read as a collection, so every call here throws.
            throw new global::System.ArgumentOutOfRangeException(nameof(index), index, null);
        }
        /// <summary>
        /// The order of entries sets the indices used by the switch above. Inserting an entry in
        /// the middle shifts every later case, so a new property should be appended along with a
        /// matching case.
        /// </summary>
        private static readonly global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty[] PropertyDescriptions = new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty[]
        {
            new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("Id", typeof(global::System.Guid), false),
            new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("gate", typeof(global::RENVOLOR.Persistence.BasicModel.ExitGate), false),
            new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("Index", typeof(int), false),
            new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("Name", typeof(global::RENVOLOR.Interfaces.LocalizedString), false),
            new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("Costs", typeof(int), false),
            new global::RENVOLOR.Persistence.Json.ReferenceResolvingProperty("LevelRequirement", typeof(int), false)
        };
    }
}

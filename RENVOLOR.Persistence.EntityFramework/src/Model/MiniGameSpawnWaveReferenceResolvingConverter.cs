using RENVOLOR.Interfaces;
using RENVOLOR.Persistence.Json;
using System.CodeDom.Compiler;
using System.Text.Json;

namespace RENVOLOR.Persistence.EntityFramework.Model
{
    [GeneratedCode("RENVOLOR.Persistence.Generators", "1.0")]
    internal sealed class MiniGameSpawnWaveReferenceResolvingConverter : ReferenceResolvingConverterBase<MiniGameSpawnWave>
    {
        private static readonly ReferenceResolvingProperty[] PropertyDescriptions = new ReferenceResolvingProperty[]
        {
            new ReferenceResolvingProperty(@"Id", typeof(Guid), false),
            new ReferenceResolvingProperty(@"WaveNumber", typeof(byte), false),
            new ReferenceResolvingProperty(@"Description", typeof(LocalizedString), false),
            new ReferenceResolvingProperty(@"Message", typeof(LocalizedString), false),
            new ReferenceResolvingProperty(@"StartTime", typeof(TimeSpan), false),
            new ReferenceResolvingProperty(@"EndTime", typeof(TimeSpan), false),
        };

        public MiniGameSpawnWaveReferenceResolvingConverter(Type[] ignoredTypes) : base(PropertyDescriptions, ignoredTypes)
        {
        }

        protected override void ReadPropertyValue(int index, ref Utf8JsonReader reader, MiniGameSpawnWave target, JsonSerializerOptions options)
        {
            switch (index)
            {
                case 0:
                {
                    Guid value = ReadValue<Guid>(ref reader, options);
                    target.Id = value;
                    return;
                }
                case 1:
                {
                    byte value = ReadValue<byte>(ref reader, options);
                    target.WaveNumber = value;
                    return;
                }
                case 2:
                {
                    LocalizedString value = ReadValue<LocalizedString>(ref reader, options);
                    target.Description = value;
                    return;
                }
                case 3:
                {
                    LocalizedString value = ReadValue<LocalizedString>(ref reader, options);
                    target.Message = value;
                    return;
                }
                case 4:
                {
                    TimeSpan value = ReadValue<TimeSpan>(ref reader, options);
                    target.StartTime = value;
                    return;
                }
                case 5:
                {
                    TimeSpan value = ReadValue<TimeSpan>(ref reader, options);
                    target.EndTime = value;
                    return;
                }
                default:
                    throw new ArgumentOutOfRangeException(nameof(index), index, null);
            }
        }

        protected override void ReadCollectionItem(int index, ref Utf8JsonReader reader, MiniGameSpawnWave target, JsonSerializerOptions options)
        {
            throw new ArgumentOutOfRangeException(nameof(index), index, null);
        }
    }
}

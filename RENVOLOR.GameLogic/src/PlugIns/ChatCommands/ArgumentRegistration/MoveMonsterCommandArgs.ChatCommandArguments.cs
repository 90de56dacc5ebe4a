/*
 * Registers MoveMonsterCommandArgs at module load with three properties. Id is a short tied to the
 * ObjectId value reference. X and Y are bytes tied to MapCoordinateX and MapCoordinateY. All three
 * pass the flag true to ArgumentAttribute, and the entries keep this order in the registered
 * collection.
 */
namespace RENVOLOR.GameLogic.PlugIns.ChatCommands.ArgumentRegistration ;

[global::System.CodeDom.Compiler.GeneratedCode("RENVOLOR.SourceGenerators", "1.0")]
internal static class MoveMonsterCommandArgsRegistration {
    /// <summary>
    /// The runtime invokes this module initializer once, with no explicit caller.
    /// </summary>
    [global::System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Initialize() {
        // The aliases are id, x and y. Each setter unboxes to its exact declared type, short for
        // Id and byte for X and Y. A boxed int therefore throws InvalidCastException even when it
        // is within range, such as 10 for X.
        global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandArguments.Register(typeof(global::RENVOLOR.GameLogic.PlugIns.ChatCommands.Arguments.MoveMonsterCommandArgs), [ new("Id", typeof(short), argumentDefinition: new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ArgumentAttribute("id", true), validValuesDefinition: null, valueRangeDefinition: null, valueReferenceDefinition: new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ValueReferenceAttribute(global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandValueReference.@ObjectId), setterDelegate: static (ap, value) => {
((global::RENVOLOR.GameLogic.PlugIns.ChatCommands.Arguments.MoveMonsterCommandArgs)ap).Id = (short)value;
}), new("X", typeof(byte), argumentDefinition: new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ArgumentAttribute("x", true), validValuesDefinition: null, valueRangeDefinition: null, valueReferenceDefinition: new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ValueReferenceAttribute(global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandValueReference.@MapCoordinateX), setterDelegate: static (ap, value) => {
((global::RENVOLOR.GameLogic.PlugIns.ChatCommands.Arguments.MoveMonsterCommandArgs)ap).X = (byte)value;
}), new("Y", typeof(byte), argumentDefinition: new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ArgumentAttribute("y", true), validValuesDefinition: null, valueRangeDefinition: null, valueReferenceDefinition: new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ValueReferenceAttribute(global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandValueReference.@MapCoordinateY), setterDelegate: static (ap, value) => {
((global::RENVOLOR.GameLogic.PlugIns.ChatCommands.Arguments.MoveMonsterCommandArgs)ap).Y = (byte)value;
}) ]);
    }
}

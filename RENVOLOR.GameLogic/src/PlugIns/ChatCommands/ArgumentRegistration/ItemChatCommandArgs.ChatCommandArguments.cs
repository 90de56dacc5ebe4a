/*
 * Registers ItemChatCommandArgs at module load with nine properties. Group is a byte tied to the
 * ItemGroup value reference. Number is a short tied to ItemNumber and grouped with Group. Level,
 * ExcellentNumber, Opt, Ancient and AncientBonusLevel are bytes with the flag false. Skill and
 * Luck are bools with the flag false. Only Ancient and AncientBonusLevel have valid-value lists,
 * and only Group and Number have value references.
 */
namespace RENVOLOR.GameLogic.PlugIns.ChatCommands.ArgumentRegistration ;

[global::System.CodeDom.Compiler.GeneratedCode("RENVOLOR.SourceGenerators", "1.0")]
internal static class ItemChatCommandArgsRegistration {
    /// <summary>
    /// Module initializer: invoked once by the runtime before other code in the assembly executes.
    /// </summary>
    [global::System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Initialize() {
        // Number's ValueReferenceAttribute sets GroupWith to the string Group, the name of the
        // entry registered just before it. Renaming the Group property therefore means updating
        // that string too. Ancient allows 0, 1 and 2, and AncientBonusLevel allows 1 and 2. These
        // lists are strings even though both properties are bytes. Every byte setter needs an
        // exact boxed byte, so a boxed int 2 throws InvalidCastException.
        global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandArguments.Register(typeof(global::RENVOLOR.GameLogic.PlugIns.ChatCommands.Arguments.ItemChatCommandArgs), [ new("Group", typeof(byte), argumentDefinition: new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ArgumentAttribute("group"), validValuesDefinition: null, valueRangeDefinition: null, valueReferenceDefinition: new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ValueReferenceAttribute(global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandValueReference.@ItemGroup), setterDelegate: static (ap, value) => {
((global::RENVOLOR.GameLogic.PlugIns.ChatCommands.Arguments.ItemChatCommandArgs)ap).Group = (byte)value;
}), new("Number", typeof(short), argumentDefinition: new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ArgumentAttribute("number"), validValuesDefinition: null, valueRangeDefinition: null, valueReferenceDefinition: new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ValueReferenceAttribute(global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandValueReference.@ItemNumber) { GroupWith = @"Group" }, setterDelegate: static (ap, value) => {
((global::RENVOLOR.GameLogic.PlugIns.ChatCommands.Arguments.ItemChatCommandArgs)ap).Number = (short)value;
}), new("Level", typeof(byte), argumentDefinition: new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ArgumentAttribute("lvl", false), validValuesDefinition: null, valueRangeDefinition: null, valueReferenceDefinition: null, setterDelegate: static (ap, value) => {
((global::RENVOLOR.GameLogic.PlugIns.ChatCommands.Arguments.ItemChatCommandArgs)ap).Level = (byte)value;
}), new("ExcellentNumber", typeof(byte), argumentDefinition: new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ArgumentAttribute("ex", false), validValuesDefinition: null, valueRangeDefinition: null, valueReferenceDefinition: null, setterDelegate: static (ap, value) => {
((global::RENVOLOR.GameLogic.PlugIns.ChatCommands.Arguments.ItemChatCommandArgs)ap).ExcellentNumber = (byte)value;
}), new("Skill", typeof(bool), argumentDefinition: new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ArgumentAttribute("sk", false), validValuesDefinition: null, valueRangeDefinition: null, valueReferenceDefinition: null, setterDelegate: static (ap, value) => {
((global::RENVOLOR.GameLogic.PlugIns.ChatCommands.Arguments.ItemChatCommandArgs)ap).Skill = (bool)value;
}), new("Luck", typeof(bool), argumentDefinition: new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ArgumentAttribute("lu", false), validValuesDefinition: null, valueRangeDefinition: null, valueReferenceDefinition: null, setterDelegate: static (ap, value) => {
((global::RENVOLOR.GameLogic.PlugIns.ChatCommands.Arguments.ItemChatCommandArgs)ap).Luck = (bool)value;
}), new("Opt", typeof(byte), argumentDefinition: new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ArgumentAttribute("opt", false), validValuesDefinition: null, valueRangeDefinition: null, valueReferenceDefinition: null, setterDelegate: static (ap, value) => {
((global::RENVOLOR.GameLogic.PlugIns.ChatCommands.Arguments.ItemChatCommandArgs)ap).Opt = (byte)value;
}), new("Ancient", typeof(byte), argumentDefinition: new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ArgumentAttribute("anc", false), validValuesDefinition: new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ValidValuesAttribute(new string[] { @"0", @"1", @"2"}), valueRangeDefinition: null, valueReferenceDefinition: null, setterDelegate: static (ap, value) => {
((global::RENVOLOR.GameLogic.PlugIns.ChatCommands.Arguments.ItemChatCommandArgs)ap).Ancient = (byte)value;
}), new("AncientBonusLevel", typeof(byte), argumentDefinition: new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ArgumentAttribute("ancBonuslvl", false), validValuesDefinition: new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ValidValuesAttribute(new string[] { @"1", @"2"}), valueRangeDefinition: null, valueReferenceDefinition: null, setterDelegate: static (ap, value) => {
((global::RENVOLOR.GameLogic.PlugIns.ChatCommands.Arguments.ItemChatCommandArgs)ap).AncientBonusLevel = (byte)value;
}) ]);
    }
}

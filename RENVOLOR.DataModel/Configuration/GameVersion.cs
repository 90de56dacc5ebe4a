/*
 * Lists game versions as an enum with implicit values: None is 0 and each following member is one
 * higher, in declaration order.
 */
namespace RENVOLOR.DataModel.Configuration;

/// <summary>
/// The GameVersion values.
/// </summary>
public enum GameVersion
{
    None,
    Version0_29,
    Version0_34,
    Version0_43,
    Version0_45,
    Version0_48,
    Version0_60,
    Version0_64,
    Version0_66,
    Version0_68,
    Version0_75,
    Version0_84,
    Version0_89_03,
    Version0_94_02,
    Version0_95_04,
    Version0_95_11,
    Version0_96_25,
    Version0_97_16,
    Version0_97_18,
    Version0_98_18,
    Version0_99_00,
    Version0_99_33,
    Version1_00_19,
    /// <summary>
    /// Inserting a member above this one shifts the numeric value of every member after it.
    /// </summary>
    Season1,
    Season2,
    Season3Episode1,
    Season3Episode2,
    Season4Episode1,
    Season4Episode2,
    Season5Episode1,
    Season5Episode2,
    Season5Episode3,
    Season5Episode4,
    Season6Episode1,
    Season6Episode2,
}

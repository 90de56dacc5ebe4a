/*
 * Holds two names, mapped and skipped counts and detail lines for one category; the strings and
 * the list start empty rather than null.
 */
using System.Collections.Generic;

namespace RENVOLOR.GameLogic.ServerImporter
{
    public sealed class LegacyPreviewCategory
    {
        public string NameEn { get; set; } = string.Empty;
        public string NameVi { get; set; } = string.Empty;
        public int MappedCount { get; set; }
        public int SkippedCount { get; set; }
        public List<string> Details { get; set; } = new List<string>();
    }
}

using RENVOLOR.DataModel.Configuration;

namespace RENVOLOR.GameLogic.PlugIns.ItemStacks;

/// <summary>
/// A stackable item kind and the items belonging to it (item codes in the <c>Group:Number</c> form, ranges as
/// <c>Group:From-To</c>). Free kinds stack from the start; the others stack (up to their limit) once an account
/// unlocks the kind for <c>UnlockPrice</c> of <c>ItemStackConfiguration.UnlockCoinType</c>.
/// </summary>
public sealed class ItemStackKind
{
   /// <summary>
   /// UnlockAsync matches this key without regard to case, and the key is what an account's unlock
   /// is recorded under.
   /// </summary>
   public string Key { get; set; } = string.Empty;
   public string NameEn { get; set; } = string.Empty;
   public string NameVi { get; set; } = string.Empty;
   public List<string> Items { get; set; } = [];
   public bool Free { get; set; }
   /// <summary>
   /// Shown to clients clamped to 1–255, so 300 displays as 255 and 0 as 1.
   /// </summary>
   public int Limit { get; set; } = 255;
   /// <summary>
   /// Ignored for free kinds. A price of 0 or less means UnlockAsync refuses to sell the kind for
   /// coins.
   /// </summary>
   public int UnlockPrice { get; set; } = 500;
}

public sealed class ItemStackConfiguration
{
   public bool Enabled { get; set; } = true;

   /// <summary>Coin type that unlocks paid stack kinds.</summary>
   public CashShopCoinType UnlockCoinType { get; set; }

   public List<ItemStackKind> Kinds { get; set; } = CreateDefaultKinds();

   /// <summary>Where unlock state is saved (the shared <c>renvolor-state.json</c>).</summary>
   public string FileName { get; set; } = "renvolor-state.json";

   /// <summary>
   /// Each item entry is "Group:Number" or an inclusive "Group:From-To" range. For example,
   /// "14:0-10" covers the 11 items 14:0 through 14:10. Only "potions" and "tickets" are free.
   /// </summary>
   public static List<ItemStackKind> CreateDefaultKinds() =>
   [
      new()
      {
         Key = "potions", NameEn = "Potions and scrolls", NameVi = "Bình thuốc và cuộn giấy", Free = true,
         Items = ["14:0-10", "14:35-40", "14:94"],
      },
      new()
      {
         Key = "tickets", NameEn = "Event tickets and keys", NameVi = "Vé và chìa khoá sự kiện", Free = true,
         Items = ["14:17-19", "13:16-18", "13:29", "13:49-51", "14:28-29", "14:101-111"],
      },
      new()
      {
         Key = "jewels", NameEn = "Jewels", NameVi = "Ngọc", UnlockPrice = 500,
         Items = ["14:13-14", "14:16", "14:22", "14:31", "12:15", "14:41-44"],
      },
      new()
      {
         Key = "boxes", NameEn = "Boxes and quest items", NameVi = "Hộp và vật phẩm nhiệm vụ", UnlockPrice = 500,
         Items = ["14:11-12", "14:20-21", "14:23-26", "12:32-34", "14:32-34", "14:45-52", "14:54-59", "14:85-93", "14:95-100"],
      },
      new()
      {
         Key = "materials", NameEn = "Crafting materials", NameVi = "Nguyên liệu chế tạo", UnlockPrice = 500,
         Items = ["13:14", "13:32-36", "13:52-53", "12:26", "14:53"],
      },
   ];
}

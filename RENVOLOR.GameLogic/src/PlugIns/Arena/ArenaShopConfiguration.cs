namespace RENVOLOR.GameLogic.PlugIns.Arena;

/// <summary>The Arena Store catalogue.</summary>
public sealed class ArenaShopConfiguration
{
    /// <summary>The catalogue: the curated arena-useful shop goods (jewels and charms, the event tickets, the cosmetic celebration firecrackers), group/number with the Arena Points price.</summary>
    /// <returns>the default stock.</returns>
    public static List<ArenaShopItem> DefaultItems() =>
    [
        new ArenaShopItem { Category = "jewels", Group = 14, Number = 13, Price = 50, NameEn = "Jewel of Bless", NameVi = "Ngọc Ước Nguyện" },
        new ArenaShopItem { Category = "jewels", Group = 14, Number = 14, Price = 80, NameEn = "Jewel of Soul", NameVi = "Ngọc Tâm Linh" },
        new ArenaShopItem { Category = "jewels", Group = 12, Number = 15, Price = 60, NameEn = "Jewel of Chaos", NameVi = "Ngọc Hỗn Nguyên" },
        new ArenaShopItem { Category = "jewels", Group = 14, Number = 16, Price = 120, NameEn = "Jewel of Life", NameVi = "Ngọc Sinh Mệnh" },
        new ArenaShopItem { Category = "jewels", Group = 14, Number = 22, Price = 150, NameEn = "Jewel of Creation", NameVi = "Ngọc Sáng Tạo" },
        new ArenaShopItem { Category = "charms", Group = 14, Number = 53, Price = 200, NameEn = "Talisman of Luck", NameVi = "Bùa May Mắn" },
        new ArenaShopItem { Category = "charms", Group = 14, Number = 96, Price = 250, NameEn = "Talisman of Chaos Assembly", NameVi = "Bùa Hỗn Nguyên" },
        new ArenaShopItem { Category = "charms", Group = 13, Number = 82, Price = 300, NameEn = "Talisman of Item Protection", NameVi = "Bùa Bảo Vệ Vật Phẩm" },
        new ArenaShopItem { Category = "tickets", Group = 13, Number = 47, Price = 40, NameEn = "Blood Castle Ticket", NameVi = "Vé Huyết Lâu" },
        new ArenaShopItem { Category = "tickets", Group = 14, Number = 19, Price = 40, NameEn = "Devil's Invitation", NameVi = "Thư Mời Quảng Trường Quỷ" },
        new ArenaShopItem { Category = "tickets", Group = 13, Number = 29, Price = 40, NameEn = "Armor of Guardsman", NameVi = "Áo Giáp Vệ Binh" },
        new ArenaShopItem { Category = "cosmetic", Group = 14, Number = 63, Price = 10, NameEn = "Firecracker", NameVi = "Pháo Hoa" },
        new ArenaShopItem { Category = "cosmetic", Group = 14, Number = 99, Price = 10, NameEn = "Christmas Firecracker", NameVi = "Pháo Hoa Giáng Sinh" },
    ];

    /// <summary>The sale list.</summary>
    public List<ArenaShopItem> Items { get; set; } = DefaultItems();
}

/// <summary>One arena shop sale line.</summary>
public sealed class ArenaShopItem
{
    /// <summary>The stock category.</summary>
    public string Category { get; set; } = string.Empty;

    /// <summary>RENVOLOR item group.</summary>
    public byte Group { get; set; }

    /// <summary>RENVOLOR item number (may be extended form).</summary>
    public short Number { get; set; }

    /// <summary>Item level to grant.</summary>
    public byte Level { get; set; }

    /// <summary>Arena Points price.</summary>
    public int Price { get; set; }

    /// <summary>Name in English.</summary>
    public string NameEn { get; set; } = string.Empty;

    /// <summary>Name in Vietnamese.</summary>
    public string NameVi { get; set; } = string.Empty;
}

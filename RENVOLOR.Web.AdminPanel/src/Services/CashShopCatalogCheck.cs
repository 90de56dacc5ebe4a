/*
 * Decides whether a cash shop package can be fulfilled and lists its configuration problems as
 * localized messages. IsSellable gives a yes-or-no answer. GetIssues also scans the whole
 * configuration for package sequences used more than once. A bundle is priced on the package,
 * while other packages are priced per product.
 */
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.CashShop;

namespace RENVOLOR.Web.AdminPanel.Services;

/// <summary>
/// Determines whether a currency package can currently be fulfilled by the
/// game reward pipeline.
/// </summary>
public static class CashShopCatalogCheck
{
    public static bool IsSellable(CashShopPackage package)
    {
        // The empty check matters for bundles, because All over no products would otherwise return
        // true.
        if (!package.IsForSale || package.Products.Count == 0)
        {
            return false;
        }

        // A non-bundle needs only one deliverable product with a non-negative price, while a
        // bundle needs every product to be deliverable.
        if (!package.IsBundle)
        {
            return package.Products.Any(product =>
                product.CanBeDelivered() && product.Price >= 0);
        }

        return package.Price >= 0 && package.Products.All(product => product.CanBeDelivered());
    }

    public static IReadOnlyList<string> GetIssues(
        CashShopConfiguration configuration,
        CashShopPackage package)
    {
        var issues = new List<string>();

        if (package.Products.Count == 0)
        {
            issues.Add(Web.AdminPanel.Properties.Resources.CashShopIssueNoProducts);
        }

        // This counts every configured package with this sequence, so one match is not reported
        // but two or more are.
        if (configuration.Packages.Count(item =>
                item.PackageSequence == package.PackageSequence) > 1)
        {
            issues.Add(string.Format(
                Web.AdminPanel.Properties.Resources.CashShopIssueDuplicatePackageSequence,
                package.PackageSequence));
        }

        // Each repeated PriceSequence is reported once, however many products share it: sequences
        // 1, 1, 1, 2 give one issue for 1.
        foreach (var priceGroup in package.Products
                     .GroupBy(product => product.PriceSequence)
                     .Where(group => group.Count() > 1))
        {
            issues.Add(string.Format(
                Web.AdminPanel.Properties.Resources.CashShopIssueDuplicatePriceSequence,
                priceGroup.Key));
        }

        if (package.IsBundle && package.Price < 0)
        {
            issues.Add(Web.AdminPanel.Properties.Resources.CashShopIssueNegativeBundlePrice);
        }

        // Ordering by PriceSequence lists the per-product issues in ascending sequence.
        foreach (var product in package.Products.OrderBy(item => item.PriceSequence))
        {
            if (!package.IsBundle && product.Price < 0)
            {
                issues.Add(string.Format(
                    Web.AdminPanel.Properties.Resources.CashShopIssueNegativePrice,
                    product.PriceSequence));
            }

            if (product.Quantity < 1)
            {
                issues.Add(string.Format(
                    Web.AdminPanel.Properties.Resources.CashShopIssueInvalidQuantity,
                    product.PriceSequence));
            }

            // A missing item skips the time-limited check, so a product gets at most one of these
            // two issues.
            if (product.ItemDefinition is null)
            {
                issues.Add(string.Format(
                    Web.AdminPanel.Properties.Resources.CashShopIssueMissingItem,
                    product.PriceSequence));
            }
            else if (product.Duration > TimeSpan.Zero)
            {
                issues.Add(string.Format(
                    Web.AdminPanel.Properties.Resources.CashShopIssueTimeLimited,
                    product.PriceSequence));
            }
        }

        return issues;
    }
}

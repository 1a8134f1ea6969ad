namespace Britevan.Center.RestApi.Models.B2CModels;

// Entities the B2C models link to (navigation properties) whose classes are not in the sources:
// empty, so the models compile; nothing reads them.

public class PlatformApiInfo
{
}

public class PlatformCargoInfo
{
}

public class ProductImages
{
}

public class StockItemImages
{
}

public class B2COrderRebateForms
{
}

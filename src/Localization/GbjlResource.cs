/*
 * This class has no members; only the type itself can be referenced.
 */
namespace Zalvotia.Ics.Gbjl.Localization;

public class GbjlResource
{
}

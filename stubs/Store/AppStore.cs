// Stand-in for the platform's in-app store (a billing service): every purchase is refused as
// unpaid. Only a test's own call to SetPaying may make it pay.
public static class AppStore
{
    private static bool paying;

    public static void SetPaying(bool pay)
    {
        paying = pay;
    }

    public static bool Purchase(string productId)
    {
        return paying;
    }
}

// Stand-in for Easy Mobile (EasyMobile): only the namespace is used (Player's using).
namespace EasyMobile
{
    public static class EasyMobileNamespace
    {
    }
}

// Stand-in for the Medialooks CoMLProxyClass (COM, MLPROXYLib): the SDK's proxy object; AlsaRa only holds fields of this type.
namespace MLPROXYLib
{
    public class CoMLProxyClass
    {
    }
}

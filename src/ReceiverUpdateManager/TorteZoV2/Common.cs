/*
 * Defines four update states; members take implicit values zero through three.
 */
namespace TorteZo
{
    public enum AUTOUPADTE_STATE
    {
        AUTO_ENABLED,
        MANUAL_ENABLED,
        DISABLED,
        NOT_CONFIGURED
    }
}

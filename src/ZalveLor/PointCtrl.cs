/*
 * Declares an empty BaseBehaviour component with no members of its own.
 */
namespace ZalveLor
{
    public class PointCtrl : BaseBehaviour
    {
	}
}

/*
 * An empty BaseBehaviour subclass with no fields or behavior of its own.
 */
namespace ZalveLor.NewZalveLor.Scripts.Controllers
{
	public class TimelinesCtrl : BaseBehaviour {
	}
}

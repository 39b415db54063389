/*
 * Defines a controller whose Initialize only writes a log message; it holds no state.
 */
using UnityEngine;

using TaldeVex;
using TaldeVex.Domain.Model;
using TaldeVex.Core.Native;
using TaldeVex.Core.Tools;

namespace TaldeVex.Core.Controller
{
	public class WakeupController : BaseController
	{
		public WakeupController()
		{
		}
		public override void Initialize()
		{
			CoreLogger.LogInfo(this, "Initializing");
		}
	}
}

/*
 * Adds no members to BaseResponse, so only status is carried.
 */
namespace TaldeVex.Domain.Response
{
	public class GetEndgameResponse : BaseResponse
	{
		public GetEndgameResponse()
		{
		}
	}
}

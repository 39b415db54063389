/*
 * Message severity levels: INFO zero, WARNING one, ERROR two.
 */
namespace TaldeVex.Domain.Command
{
	public enum MessageType  { 
		INFO, 
       	WARNING, 
       	ERROR
	}
}

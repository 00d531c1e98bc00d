/*
 * Carries only an integer Id, the single member this ICSVTable row defines.
 */
using ObvaTec.Common.Services.Repository;

namespace ObvaTec.Common.Model
{
	public class Alarm : ICSVTable
	{
		public int Id { get; set; }
	}
}

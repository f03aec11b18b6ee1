/*
 * Asynchronously raises one LoginFailureEvent, a type from the domain Enums namespace.
 */
using System.Threading.Tasks;
using TalriNex.Domain.Enums;

namespace TalriNex.Application.Interfaces
{
    public interface ILoginAlertService
    {
        Task RaiseAsync(LoginFailureEvent evt);
    }
}

/*
 * Wraps a DataSet, which starts empty, so Data is not null after construction.
 */
using System.Data;

namespace TalriNex.Application.DTOs.Evaluation
{
    public sealed class InsertUpdateValuationDetailsRequest
    {
        public DataSet Data { get; set; } = new DataSet();
    }
}

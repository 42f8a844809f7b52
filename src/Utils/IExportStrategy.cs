using System.Collections.Generic;
using Registry_Management.Models;

namespace Registry_Management.Utils
{

    /// <summary>
    /// Interface IExportStrategy.
    /// This interface defines the contract for export strategies.
    /// </summary>
    interface IExportStrategy
    {
        /// <summary>
        /// Exports the specified members
        /// </summary>
        /// <param name="members">The list of members to be exported.</param>
        void Export(List<Member> members,List<string> printParameters);
    }
}

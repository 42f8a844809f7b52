/*
 * Passes an imported member list to the shared Repository instance and returns that call's boolean
 * result; the controller holds no other state.
 */
using Registry_Management.Models;
using Registry_Management.Utils;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace Registry_Management.Controllers
{
    class ImportedMembersWindowController
    {
        /// <summary>
        /// Repository.Instance is read once, when the controller is created.
        /// </summary>
        private Repository repository = Repository.Instance;

        public ImportedMembersWindowController() 
        {
        }
        public async Task<bool> UpdateMembers(List<Member> importedMembers)
        {
            
            return await repository.UpdateMembersFromFile(importedMembers);
        }
    }
}

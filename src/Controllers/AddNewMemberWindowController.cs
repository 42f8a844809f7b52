/*
 * Declares an internal controller class whose only member is an empty parameterless constructor.
 */
using Newtonsoft.Json;
using Registry_Management.Models;
using Registry_Management.Utils;
using Registry_Management.Views;
using System.Net.Http;
using System.Windows;

namespace Registry_Management.Controllers
{
    internal class AddNewMemberWindowController
    {
        public AddNewMemberWindowController() { }
    
    }
}

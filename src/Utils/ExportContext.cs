/*
 * Holds one IExportStrategy and forwards Export to it; SetStrategy swaps it between calls. With
 * the parameterless constructor a strategy must be set before Export.
 */
using Registry_Management.Models;
using System.Collections.Generic;

namespace Registry_Management.Utils;

class ExportContext
{
    private IExportStrategy _strategy;

    public ExportContext() { }

    public ExportContext(IExportStrategy strategy)
    {
        _strategy = strategy;
    }

    public void SetStrategy(IExportStrategy strategy)
    {
        _strategy = strategy;
    }

    public void Export(List<Member> members, List<string> printParameters)
    {
        _strategy.Export(members, printParameters);
    }
}

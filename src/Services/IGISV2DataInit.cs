/*
 * Declares one synchronous Init that maps a string key to a list of strings.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace CyvaVia.Services
{
    public interface IGISV2DataInit
    {
        List<string> Init(string key);
    }


}

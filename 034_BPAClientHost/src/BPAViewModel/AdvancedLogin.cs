/*
 * Holds the command and callback ports edited in the advanced login dialog, under the item name
 * "Advanced Login"; calling Configure always throws.
 */
using System;
using BPAClientServices.Interfaces;
using BPAClientServices.Model;
using Syncfusion.Licensing;

namespace BPAClientHost.BPAViewModel
{
    class AdvancedLogin : SystemItem, IConfigurationItem
    {
        public AdvancedLogin() : base("Advanced Login")
        {
        }

        public int CommandPort { get; set; }
        public int CallbackPort { get; set; }

        public void Configure()
        {
            throw new NotSupportedException();
        }
    }
}

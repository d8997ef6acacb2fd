using System;

namespace RALVANO.IntegrationToolSDK
{
    /// <summary>
    /// Any data you want to be available at runtime AND in the design UI should go in your Custom Config Class
    /// the entire class is serialized as part of the current template, but simple serializable strings
    /// provide flexability for readability.
    /// </summary>
	[Serializable]
	public class CustomSourceConfig
    {
        /// <summary>
        /// For this simple example, we will just store this string in the template
        /// </summary>
        public string CustomSourceRaw
        {
            get { return _customSourceRaw; } 
            set { _customSourceRaw = value; }
        }

        public string CustomSchema
        {
            get { return _customSchema; }
            set { _customSchema = value; }
        }

		//any data you want to be available at runtime AND in the design UI, can go here.
		//you can convert objects and class instances to strings within your config functions
        string _customSourceRaw = "";
        /// <summary>
        /// Both fields start as empty strings rather than null, so a freshly created config
        /// serializes and reads back without null checks.
        /// </summary>
        string _customSchema = "";
    }
}

using System;

namespace DNP3Slave
{
    /// <summary>
    /// One option as ReadOptions keeps it: a name, a description and a value, all text.
    /// </summary>
    public class OptionsCls
    {
        public String Name { get; set; }
        public String Description { get; set; }
        public String Value { get; set; }
    }
}

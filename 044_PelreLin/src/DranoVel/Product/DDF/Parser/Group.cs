/*
 * Stores a parameter group as public fields: its name, its attribute text and three raw number
 * strings. For each of the plain, Adv and Hid sets it also keeps a list of numbers and a list of
 * Param objects.
 */
#region Using Directives
using System.Collections.Generic;
#endregion

namespace PelreLin.DranoVel.Product.DDF.Parser
{
    public class Group
    {
        public string Group_X;
        public string GroupName;
        public string GroupAttr;
        public string ParamNo;
        public string AdvParamNo;
        public string HidParamNo;
        public List<int> paramnumber;
        public List<int> advParamNum;
        public List<int> hidParamNum;
        public List<Param> ParamGroup;
        public List<Param> AdvParamGroup;
        public List<Param> HidParamGroup;
    }
}

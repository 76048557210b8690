using System.Web.Hosting;

namespace LiteBlog.Components
{
    public static class ConfigComp
    {
        /// <summary>The long date format of the display helper, which comments' times are edited in.</summary>
        public const string DateFormat = "dd-MMM-yyyy hh:mm tt";

        private static string _dataFolder;

        /// <summary>The folder of the data files: ~/App_Data in the site.</summary>
        public static string DataFolder
        {
            get { return _dataFolder ?? (_dataFolder = HostingEnvironment.MapPath("~/App_Data")); }
            set { _dataFolder = value; }
        }
    }
}

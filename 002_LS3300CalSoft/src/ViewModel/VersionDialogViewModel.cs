using System;
using System.Reflection;
using LS3300CalSoft.Properties;

namespace LS3300CalSoft.ViewModel {
    public class VersionDialogViewModel : ViewModelBase
    {

        #region <!-- Global definition (coding rule) -->
        #endregion

        #region <!-- Global variable definition (coding rule) -->
        private string applicationName = "";
        private string applicationVersion = "";
        private string applicationCopyright = "";
        /// <summary>
        /// Cleared on each activation and set by OK, raising a change notification both times.
        /// </summary>
        private bool isClosed;
        #endregion

        #region <!-- Local variable definition (coding rule) -->
        private DelegateCommand oKCommand;
        #endregion

        #region constructor/destructor
        
        //<!-- constructor -->
        public VersionDialogViewModel(MainWindowViewModel main) : base(main)
        {
        }

        #endregion

        #region <!-- Method (implemention order is "declaration order") -->

        public override bool Active()
        {
            if(CanActive() == false)
            {
                return false;
            }
            // Re-reads the assembly information on every activation instead of keeping it from an
            // earlier opening.
            initialize();
            return true;
        }

        //<!-- initialize -->
        protected override void initialize()
        {
            initializeProperty();
            initializeApplicationInfomation();
        }

        //<!-- finalize -->
        protected override void finalize()
        {
            IsClosed = true;
        }

        //<!-- command -->
        private void OKExecute()
        {
            finalize();
        }

        //<!-- Initial property settings -->
        private void initializeProperty()
        {
            IsClosed = false;
        }

        // Initial application information
        private void initializeApplicationInfomation()
        {
            Assembly assembly = Assembly.GetExecutingAssembly();

            Attribute[] attributes =(Attribute[])assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
            ApplicationCopyright = ((AssemblyCopyrightAttribute)(attributes[0])).Copyright;
            
            // GetCustomAttribute returns null when the attribute is absent, and reading Title then
            // throws.
            AssemblyTitleAttribute asTitle = (AssemblyTitleAttribute)Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyTitleAttribute));
            ApplicationName = asTitle.Title;
            
            // Version.ToString gives all four parts, major, minor, build and revision, separated
            // by dots. The resource suffix is appended directly with no separator.
            ApplicationVersion = assembly.GetName().Version.ToString() + Resources.ApplicationVersionOptionString;
        }
        #endregion

        #region <!-- Property -->
        public string ApplicationName
        {
            get { return applicationName; }
            set
            {
                applicationName = value;
                RaisePropertyChanged("ApplicationName");
            }
        }

        public string ApplicationVersion
        {
            get { return applicationVersion;}
            set {
                applicationVersion = value;
                RaisePropertyChanged("ApplicationVersion");
            }
        }

        public string ApplicationCopyright
        {
            get { return applicationCopyright; }
            set
            {
                applicationCopyright = value;
                RaisePropertyChanged("ApplicationCopyright");
            }
        }

        public bool IsClosed
        {
            get {return isClosed;}
            set
            {
                isClosed = value;
                RaisePropertyChanged("IsClosed");
            }
        }
        #endregion

        #region <!-- ICommand -->
        /// <summary>
        /// Created on first read and reused afterwards; CanOKExecute always allows it.
        /// </summary>
        public DelegateCommand OKCommand
        {
            get
            {
                if (oKCommand == null)
                {
                    oKCommand = new DelegateCommand(OKExecute, CanOKExecute);
                }
                return oKCommand;
            }
        }
        private bool CanOKExecute()
        {
            return true;
        }
        #endregion

    }
}

namespace QuickCast.melreno {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="ValneRel.DB.CreatureBinding", Namespace="http://www.melreno.example/services/db/creature")]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(CreatureInfo))]
    public partial class ValneRelDBCreature : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback GetVulnListOperationCompleted;
        
        private System.Threading.SendOrPostCallback AddVulnOperationCompleted;
        
        private bool useDefaultCredentialsSetExplicitly;
        
        /// <remarks/>
        public ValneRelDBCreature() {
            this.Url = global::QuickCast.Properties.Settings.Default.QuickCast_melreno_ValneRel_DB_Creature;
            if ((this.IsLocalFileSystemWebService(this.Url) == true)) {
                this.UseDefaultCredentials = true;
                this.useDefaultCredentialsSetExplicitly = false;
            }
            else {
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        /// <remarks/>
        public new string Url {
            get {
                return base.Url;
            }
            set {
                if ((((this.IsLocalFileSystemWebService(base.Url) == true) 
                            && (this.useDefaultCredentialsSetExplicitly == false)) 
                            && (this.IsLocalFileSystemWebService(value) == false))) {
                    base.UseDefaultCredentials = false;
                }
                base.Url = value;
            }
        }
        
        /// <remarks/>
        public new bool UseDefaultCredentials {
            get {
                return base.UseDefaultCredentials;
            }
            set {
                base.UseDefaultCredentials = value;
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        /// <remarks/>
        public event GetVulnListCompletedEventHandler GetVulnListCompleted;
        
        /// <remarks/>
        public event AddVulnCompletedEventHandler AddVulnCompleted;
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://melreno.example/services/db/creature/service.php/GetVulnList", RequestNamespace="http://www.melreno.example/services/db/creature", ResponseNamespace="http://www.melreno.example/services/db/creature")]
        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        public CreatureInfo[] GetVulnList() {
            object[] results = this.Invoke("GetVulnList", new object[0]);
            return ((CreatureInfo[])(results[0]));
        }
        
        /// <remarks/>
        public void GetVulnListAsync() {
            this.GetVulnListAsync(null);
        }
        
        /// <remarks/>
        public void GetVulnListAsync(object userState) {
            if ((this.GetVulnListOperationCompleted == null)) {
                this.GetVulnListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetVulnListOperationCompleted);
            }
            this.InvokeAsync("GetVulnList", new object[0], this.GetVulnListOperationCompleted, userState);
        }
        
        private void OnGetVulnListOperationCompleted(object arg) {
            if ((this.GetVulnListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetVulnListCompleted(this, new GetVulnListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("http://melreno.example/services/db/creature/service.php/AddVuln", RequestNamespace="http://www.melreno.example/services/db/creature", ResponseNamespace="http://www.melreno.example/services/db/creature")]
        public void AddVuln(string creature, string vuln) {
            this.Invoke("AddVuln", new object[] {
                        creature,
                        vuln});
        }
        
        /// <remarks/>
        public void AddVulnAsync(string creature, string vuln) {
            this.AddVulnAsync(creature, vuln, null);
        }
        
        /// <remarks/>
        public void AddVulnAsync(string creature, string vuln, object userState) {
            if ((this.AddVulnOperationCompleted == null)) {
                this.AddVulnOperationCompleted = new System.Threading.SendOrPostCallback(this.OnAddVulnOperationCompleted);
            }
            this.InvokeAsync("AddVuln", new object[] {
                        creature,
                        vuln}, this.AddVulnOperationCompleted, userState);
        }
        
        private void OnAddVulnOperationCompleted(object arg) {
            if ((this.AddVulnCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.AddVulnCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
        
        private bool IsLocalFileSystemWebService(string url) {
            if (((url == null) 
                        || (url == string.Empty))) {
                return false;
            }
            System.Uri wsUri = new System.Uri(url);
            if (((wsUri.Port >= 1024) 
                        && (string.Compare(wsUri.Host, "localHost", System.StringComparison.OrdinalIgnoreCase) == 0))) {
                return true;
            }
            return false;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://www.melreno.example/services/db/creature")]
    public partial class CreatureInfo {
        
        private string nameField;
        
        private string vulnField;
        
        /// <remarks/>
        public string name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        /// <remarks/>
        public string vuln {
            get {
                return this.vulnField;
            }
            set {
                this.vulnField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.42")]
    public delegate void AddVulnCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.42")]
    public delegate void GetVulnListCompletedEventHandler(object sender, GetVulnListCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class GetVulnListCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal GetVulnListCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public QuickCast.melreno.CreatureInfo[] Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((QuickCast.melreno.CreatureInfo[])(this.results[0]));
            }
        }
    }
}

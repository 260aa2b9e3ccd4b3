namespace VisualControls.VisualServices
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class ServiceSoapClient : System.ServiceModel.ClientBase<ServiceSoap>, ServiceSoap
    {
        
        public ServiceSoapClient()
        {
        }
        
        public ServiceSoapClient(string endpointConfigurationName) : 
                base(endpointConfigurationName)
        {
        }
        
        public ServiceSoapClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress)
        {
        }
        
        public ServiceSoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress)
        {
        }
        
        public ServiceSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress)
        {
        }
        
        public sessionResponse StartApplicationSession(sessionBody session, string appKey)
        {
            return base.Channel.StartApplicationSession(session, appKey);
        }
        
        public System.Threading.Tasks.Task<sessionResponse> StartApplicationSessionAsync(sessionBody session, string appKey)
        {
            return base.Channel.StartApplicationSessionAsync(session, appKey);
        }
        
        public void EndApplicationSession(int sessionID, string appKey)
        {
            base.Channel.EndApplicationSession(sessionID, appKey);
        }
        
        public System.Threading.Tasks.Task EndApplicationSessionAsync(int sessionID, string appKey)
        {
            return base.Channel.EndApplicationSessionAsync(sessionID, appKey);
        }
        
        public errorResponse SendApplicationError(errorBody error, string appKey)
        {
            return base.Channel.SendApplicationError(error, appKey);
        }
        
        public System.Threading.Tasks.Task<errorResponse> SendApplicationErrorAsync(errorBody error, string appKey)
        {
            // Mono's WCF client runs no task-based operation (it reads the reply as a Task), so the
            // task runs the operation's synchronous form.
            return System.Threading.Tasks.Task.Run(() => base.Channel.SendApplicationError(error, appKey));
        }
        
        public int SendApplicationLog(logBody log, string appKey)
        {
            return base.Channel.SendApplicationLog(log, appKey);
        }
        
        public System.Threading.Tasks.Task<int> SendApplicationLogAsync(logBody log, string appKey)
        {
            // Mono's WCF client runs no task-based operation (it reads the reply as a Task), so the
            // task runs the operation's synchronous form.
            return System.Threading.Tasks.Task.Run(() => base.Channel.SendApplicationLog(log, appKey));
        }
        
        public int NewProject(projectBody project, string appKey)
        {
            return base.Channel.NewProject(project, appKey);
        }
        
        public System.Threading.Tasks.Task<int> NewProjectAsync(projectBody project, string appKey)
        {
            return base.Channel.NewProjectAsync(project, appKey);
        }
        
        public int UpdateProject(projectBody project, string appKey)
        {
            return base.Channel.UpdateProject(project, appKey);
        }
        
        public System.Threading.Tasks.Task<int> UpdateProjectAsync(projectBody project, string appKey)
        {
            return base.Channel.UpdateProjectAsync(project, appKey);
        }
        
        public projectSessionResponse UpdateProjectSession(projectSessionBody projectSession, string appKey)
        {
            return base.Channel.UpdateProjectSession(projectSession, appKey);
        }
        
        public System.Threading.Tasks.Task<projectSessionResponse> UpdateProjectSessionAsync(projectSessionBody projectSession, string appKey)
        {
            // Mono's WCF client runs no task-based operation (it reads the reply as a Task), so the
            // task runs the operation's synchronous form.
            return System.Threading.Tasks.Task.Run(() => base.Channel.UpdateProjectSession(projectSession, appKey));
        }
        
        public string GetEncContent(string cmd, string param)
        {
            return base.Channel.GetEncContent(cmd, param);
        }
        
        public System.Threading.Tasks.Task<string> GetEncContentAsync(string cmd, string param)
        {
            return base.Channel.GetEncContentAsync(cmd, param);
        }
        
        public string usupload(string fileName, string content, int LicDetID, string fileDate)
        {
            return base.Channel.usupload(fileName, content, LicDetID, fileDate);
        }
        
        public System.Threading.Tasks.Task<string> usuploadAsync(string fileName, string content, int LicDetID, string fileDate)
        {
            return base.Channel.usuploadAsync(fileName, content, LicDetID, fileDate);
        }
        
        public string history(string content)
        {
            return base.Channel.history(content);
        }
        
        public System.Threading.Tasks.Task<string> historyAsync(string content)
        {
            return base.Channel.historyAsync(content);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        UploadUserPhotometricFileResponse ServiceSoap.UploadUserPhotometricFile(UploadUserPhotometricFileRequest request)
        {
            return base.Channel.UploadUserPhotometricFile(request);
        }
        
        public int UploadUserPhotometricFile(int userID, byte[] fileBlob)
        {
            UploadUserPhotometricFileRequest inValue = new UploadUserPhotometricFileRequest();
            inValue.userID = userID;
            inValue.fileBlob = fileBlob;
            UploadUserPhotometricFileResponse retVal = ((ServiceSoap)(this)).UploadUserPhotometricFile(inValue);
            return retVal.UploadUserPhotometricFileResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UploadUserPhotometricFileResponse> ServiceSoap.UploadUserPhotometricFileAsync(UploadUserPhotometricFileRequest request)
        {
            return base.Channel.UploadUserPhotometricFileAsync(request);
        }
        
        public System.Threading.Tasks.Task<UploadUserPhotometricFileResponse> UploadUserPhotometricFileAsync(int userID, byte[] fileBlob)
        {
            UploadUserPhotometricFileRequest inValue = new UploadUserPhotometricFileRequest();
            inValue.userID = userID;
            inValue.fileBlob = fileBlob;
            return ((ServiceSoap)(this)).UploadUserPhotometricFileAsync(inValue);
        }
    }
}

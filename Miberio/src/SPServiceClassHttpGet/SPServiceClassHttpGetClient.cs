#pragma warning disable 1591

namespace Miberio.SPServiceClassHttpGet {
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class SPServiceClassHttpGetClient : System.ServiceModel.ClientBase<Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet>, Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet {
        
        private BeginOperationDelegate onBeginUpdateUser3Delegate;
        
        private EndOperationDelegate onEndUpdateUser3Delegate;
        
        private System.Threading.SendOrPostCallback onUpdateUser3CompletedDelegate;
        
        private BeginOperationDelegate onBeginGetUserDetails3Delegate;
        
        private EndOperationDelegate onEndGetUserDetails3Delegate;
        
        private System.Threading.SendOrPostCallback onGetUserDetails3CompletedDelegate;
        
        private BeginOperationDelegate onBeginRegisterUserDelegate;
        
        private EndOperationDelegate onEndRegisterUserDelegate;
        
        private System.Threading.SendOrPostCallback onRegisterUserCompletedDelegate;
        
        private BeginOperationDelegate onBeginUserEmailExistsDelegate;
        
        private EndOperationDelegate onEndUserEmailExistsDelegate;
        
        private System.Threading.SendOrPostCallback onUserEmailExistsCompletedDelegate;
        
        private BeginOperationDelegate onBeginValidateIdDelegate;
        
        private EndOperationDelegate onEndValidateIdDelegate;
        
        private System.Threading.SendOrPostCallback onValidateIdCompletedDelegate;
        
        private BeginOperationDelegate onBeginValidateUserDelegate;
        
        private EndOperationDelegate onEndValidateUserDelegate;
        
        private System.Threading.SendOrPostCallback onValidateUserCompletedDelegate;
        
        private BeginOperationDelegate onBeginUpdateDiaryDelegate;
        
        private EndOperationDelegate onEndUpdateDiaryDelegate;
        
        private System.Threading.SendOrPostCallback onUpdateDiaryCompletedDelegate;
        
        private BeginOperationDelegate onBeginGetFoodDiaryDataDailyDelegate;
        
        private EndOperationDelegate onEndGetFoodDiaryDataDailyDelegate;
        
        private System.Threading.SendOrPostCallback onGetFoodDiaryDataDailyCompletedDelegate;
        
        private BeginOperationDelegate onBeginUploadDataDelegate;
        
        private EndOperationDelegate onEndUploadDataDelegate;
        
        private System.Threading.SendOrPostCallback onUploadDataCompletedDelegate;
        
        private BeginOperationDelegate onBeginInviteUserToGroupDelegate;
        
        private EndOperationDelegate onEndInviteUserToGroupDelegate;
        
        private System.Threading.SendOrPostCallback onInviteUserToGroupCompletedDelegate;
        
        private BeginOperationDelegate onBeginJoinGroupDelegate;
        
        private EndOperationDelegate onEndJoinGroupDelegate;
        
        private System.Threading.SendOrPostCallback onJoinGroupCompletedDelegate;
        
        private BeginOperationDelegate onBeginGetGroupsDelegate;
        
        private EndOperationDelegate onEndGetGroupsDelegate;
        
        private System.Threading.SendOrPostCallback onGetGroupsCompletedDelegate;
        
        private BeginOperationDelegate onBeginGetGroupDataSummaryDelegate;
        
        private EndOperationDelegate onEndGetGroupDataSummaryDelegate;
        
        private System.Threading.SendOrPostCallback onGetGroupDataSummaryCompletedDelegate;
        
        private BeginOperationDelegate onBeginSearchGroupsDelegate;
        
        private EndOperationDelegate onEndSearchGroupsDelegate;
        
        private System.Threading.SendOrPostCallback onSearchGroupsCompletedDelegate;
        
        private BeginOperationDelegate onBeginCreateGroupDelegate;
        
        private EndOperationDelegate onEndCreateGroupDelegate;
        
        private System.Threading.SendOrPostCallback onCreateGroupCompletedDelegate;
        
        private BeginOperationDelegate onBeginLeaveGroupDelegate;
        
        private EndOperationDelegate onEndLeaveGroupDelegate;
        
        private System.Threading.SendOrPostCallback onLeaveGroupCompletedDelegate;
        
        private BeginOperationDelegate onBeginYourDataDelegate;
        
        private EndOperationDelegate onEndYourDataDelegate;
        
        private System.Threading.SendOrPostCallback onYourDataCompletedDelegate;
        
        private BeginOperationDelegate onBeginRewardPointsDelegate;
        
        private EndOperationDelegate onEndRewardPointsDelegate;
        
        private System.Threading.SendOrPostCallback onRewardPointsCompletedDelegate;
        
        private BeginOperationDelegate onBeginDonateRewardsDelegate;
        
        private EndOperationDelegate onEndDonateRewardsDelegate;
        
        private System.Threading.SendOrPostCallback onDonateRewardsCompletedDelegate;
        
        private BeginOperationDelegate onBeginGetGroupMessagesDelegate;
        
        private EndOperationDelegate onEndGetGroupMessagesDelegate;
        
        private System.Threading.SendOrPostCallback onGetGroupMessagesCompletedDelegate;
        
        private BeginOperationDelegate onBeginGetUserMessagesDelegate;
        
        private EndOperationDelegate onEndGetUserMessagesDelegate;
        
        private System.Threading.SendOrPostCallback onGetUserMessagesCompletedDelegate;
        
        private BeginOperationDelegate onBeginGetMessageCommentsDelegate;
        
        private EndOperationDelegate onEndGetMessageCommentsDelegate;
        
        private System.Threading.SendOrPostCallback onGetMessageCommentsCompletedDelegate;
        
        private BeginOperationDelegate onBeginMessageSubmitDelegate;
        
        private EndOperationDelegate onEndMessageSubmitDelegate;
        
        private System.Threading.SendOrPostCallback onMessageSubmitCompletedDelegate;
        
        private BeginOperationDelegate onBeginGetPublishedAdventuresDelegate;
        
        private EndOperationDelegate onEndGetPublishedAdventuresDelegate;
        
        private System.Threading.SendOrPostCallback onGetPublishedAdventuresCompletedDelegate;
        
        private BeginOperationDelegate onBeginGetAdventureRouteDelegate;
        
        private EndOperationDelegate onEndGetAdventureRouteDelegate;
        
        private System.Threading.SendOrPostCallback onGetAdventureRouteCompletedDelegate;
        
        private BeginOperationDelegate onBeginOpenDelegate;
        
        private EndOperationDelegate onEndOpenDelegate;
        
        private System.Threading.SendOrPostCallback onOpenCompletedDelegate;
        
        private BeginOperationDelegate onBeginCloseDelegate;
        
        private EndOperationDelegate onEndCloseDelegate;
        
        private System.Threading.SendOrPostCallback onCloseCompletedDelegate;
        
        /// <summary>
        /// Implement this partial method to configure the service endpoint.
        /// </summary>
        /// <param name="serviceEndpoint">The endpoint to configure</param>
        /// <param name="clientCredentials">The client credentials</param>
        static partial void ConfigureEndpoint(System.ServiceModel.Description.ServiceEndpoint serviceEndpoint, System.ServiceModel.Description.ClientCredentials clientCredentials);
        
        public SPServiceClassHttpGetClient() {
        }
        
        public SPServiceClassHttpGetClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public SPServiceClassHttpGetClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public SPServiceClassHttpGetClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public SPServiceClassHttpGetClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public System.Net.CookieContainer CookieContainer {
            get {
                System.ServiceModel.Channels.IHttpCookieContainerManager httpCookieContainerManager = this.InnerChannel.GetProperty<System.ServiceModel.Channels.IHttpCookieContainerManager>();
                if ((httpCookieContainerManager != null)) {
                    return httpCookieContainerManager.CookieContainer;
                }
                else {
                    return null;
                }
            }
            set {
                System.ServiceModel.Channels.IHttpCookieContainerManager httpCookieContainerManager = this.InnerChannel.GetProperty<System.ServiceModel.Channels.IHttpCookieContainerManager>();
                if ((httpCookieContainerManager != null)) {
                    httpCookieContainerManager.CookieContainer = value;
                }
                else {
                    throw new System.InvalidOperationException("Unable to set the CookieContainer. Please make sure the binding contains an HttpCookieContain" +
                            "erBindingElement.");
                }
            }
        }
        
        public event System.EventHandler<UpdateUser3CompletedEventArgs1> UpdateUser3Completed;
        
        public event System.EventHandler<GetUserDetails3CompletedEventArgs1> GetUserDetails3Completed;
        
        public event System.EventHandler<RegisterUserCompletedEventArgs1> RegisterUserCompleted;
        
        public event System.EventHandler<UserEmailExistsCompletedEventArgs1> UserEmailExistsCompleted;
        
        public event System.EventHandler<ValidateIdCompletedEventArgs1> ValidateIdCompleted;
        
        public event System.EventHandler<ValidateUserCompletedEventArgs1> ValidateUserCompleted;
        
        public event System.EventHandler<UpdateDiaryCompletedEventArgs1> UpdateDiaryCompleted;
        
        public event System.EventHandler<GetFoodDiaryDataDailyCompletedEventArgs1> GetFoodDiaryDataDailyCompleted;
        
        public event System.EventHandler<UploadDataCompletedEventArgs1> UploadDataCompleted;
        
        public event System.EventHandler<InviteUserToGroupCompletedEventArgs1> InviteUserToGroupCompleted;
        
        public event System.EventHandler<JoinGroupCompletedEventArgs1> JoinGroupCompleted;
        
        public event System.EventHandler<GetGroupsCompletedEventArgs1> GetGroupsCompleted;
        
        public event System.EventHandler<GetGroupDataSummaryCompletedEventArgs1> GetGroupDataSummaryCompleted;
        
        public event System.EventHandler<SearchGroupsCompletedEventArgs1> SearchGroupsCompleted;
        
        public event System.EventHandler<CreateGroupCompletedEventArgs1> CreateGroupCompleted;
        
        public event System.EventHandler<LeaveGroupCompletedEventArgs1> LeaveGroupCompleted;
        
        public event System.EventHandler<YourDataCompletedEventArgs1> YourDataCompleted;
        
        public event System.EventHandler<RewardPointsCompletedEventArgs1> RewardPointsCompleted;
        
        public event System.EventHandler<DonateRewardsCompletedEventArgs1> DonateRewardsCompleted;
        
        public event System.EventHandler<GetGroupMessagesCompletedEventArgs1> GetGroupMessagesCompleted;
        
        public event System.EventHandler<GetUserMessagesCompletedEventArgs1> GetUserMessagesCompleted;
        
        public event System.EventHandler<GetMessageCommentsCompletedEventArgs1> GetMessageCommentsCompleted;
        
        public event System.EventHandler<MessageSubmitCompletedEventArgs1> MessageSubmitCompleted;
        
        public event System.EventHandler<GetPublishedAdventuresCompletedEventArgs1> GetPublishedAdventuresCompleted;
        
        public event System.EventHandler<GetAdventureRouteCompletedEventArgs1> GetAdventureRouteCompleted;
        
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> OpenCompleted;
        
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> CloseCompleted;
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet.BeginUpdateUser3(UpdateUser3Request1 request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginUpdateUser3(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private System.IAsyncResult BeginUpdateUser3(string Token, string Nickname, string MemberDOB, string MemberSex, string Stride, string Height, string Weight, string UseImperial, string HeightUnits, string WeightUnits, string StepTarget, string WeightTarget, string PeakFlowTarget, string Fev1Target, System.AsyncCallback callback, object asyncState) {
            Miberio.SPServiceClassHttpGet.UpdateUser3Request1 inValue = new Miberio.SPServiceClassHttpGet.UpdateUser3Request1();
            inValue.Token = Token;
            inValue.Nickname = Nickname;
            inValue.MemberDOB = MemberDOB;
            inValue.MemberSex = MemberSex;
            inValue.Stride = Stride;
            inValue.Height = Height;
            inValue.Weight = Weight;
            inValue.UseImperial = UseImperial;
            inValue.HeightUnits = HeightUnits;
            inValue.WeightUnits = WeightUnits;
            inValue.StepTarget = StepTarget;
            inValue.WeightTarget = WeightTarget;
            inValue.PeakFlowTarget = PeakFlowTarget;
            inValue.Fev1Target = Fev1Target;
            return ((Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet)(this)).BeginUpdateUser3(inValue, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Miberio.SPServiceClassHttpGet.UpdateUser3Response1 Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet.EndUpdateUser3(System.IAsyncResult result) {
            return base.Channel.EndUpdateUser3(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private string EndUpdateUser3(System.IAsyncResult result) {
            Miberio.SPServiceClassHttpGet.UpdateUser3Response1 retVal = ((Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet)(this)).EndUpdateUser3(result);
            return retVal.@string;
        }
        
        private System.IAsyncResult OnBeginUpdateUser3(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string Token = ((string)(inValues[0]));
            string Nickname = ((string)(inValues[1]));
            string MemberDOB = ((string)(inValues[2]));
            string MemberSex = ((string)(inValues[3]));
            string Stride = ((string)(inValues[4]));
            string Height = ((string)(inValues[5]));
            string Weight = ((string)(inValues[6]));
            string UseImperial = ((string)(inValues[7]));
            string HeightUnits = ((string)(inValues[8]));
            string WeightUnits = ((string)(inValues[9]));
            string StepTarget = ((string)(inValues[10]));
            string WeightTarget = ((string)(inValues[11]));
            string PeakFlowTarget = ((string)(inValues[12]));
            string Fev1Target = ((string)(inValues[13]));
            return this.BeginUpdateUser3(Token, Nickname, MemberDOB, MemberSex, Stride, Height, Weight, UseImperial, HeightUnits, WeightUnits, StepTarget, WeightTarget, PeakFlowTarget, Fev1Target, callback, asyncState);
        }
        
        private object[] OnEndUpdateUser3(System.IAsyncResult result) {
            string retVal = this.EndUpdateUser3(result);
            return new object[] {
                    retVal};
        }
        
        private void OnUpdateUser3Completed(object state) {
            if ((this.UpdateUser3Completed != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.UpdateUser3Completed(this, new UpdateUser3CompletedEventArgs1(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void UpdateUser3Async(string Token, string Nickname, string MemberDOB, string MemberSex, string Stride, string Height, string Weight, string UseImperial, string HeightUnits, string WeightUnits, string StepTarget, string WeightTarget, string PeakFlowTarget, string Fev1Target) {
            this.UpdateUser3Async(Token, Nickname, MemberDOB, MemberSex, Stride, Height, Weight, UseImperial, HeightUnits, WeightUnits, StepTarget, WeightTarget, PeakFlowTarget, Fev1Target, null);
        }
        
        public void UpdateUser3Async(string Token, string Nickname, string MemberDOB, string MemberSex, string Stride, string Height, string Weight, string UseImperial, string HeightUnits, string WeightUnits, string StepTarget, string WeightTarget, string PeakFlowTarget, string Fev1Target, object userState) {
            if ((this.onBeginUpdateUser3Delegate == null)) {
                this.onBeginUpdateUser3Delegate = new BeginOperationDelegate(this.OnBeginUpdateUser3);
            }
            if ((this.onEndUpdateUser3Delegate == null)) {
                this.onEndUpdateUser3Delegate = new EndOperationDelegate(this.OnEndUpdateUser3);
            }
            if ((this.onUpdateUser3CompletedDelegate == null)) {
                this.onUpdateUser3CompletedDelegate = new System.Threading.SendOrPostCallback(this.OnUpdateUser3Completed);
            }
            base.InvokeAsync(this.onBeginUpdateUser3Delegate, new object[] {
                        Token,
                        Nickname,
                        MemberDOB,
                        MemberSex,
                        Stride,
                        Height,
                        Weight,
                        UseImperial,
                        HeightUnits,
                        WeightUnits,
                        StepTarget,
                        WeightTarget,
                        PeakFlowTarget,
                        Fev1Target}, this.onEndUpdateUser3Delegate, this.onUpdateUser3CompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet.BeginGetUserDetails3(GetUserDetails3Request1 request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetUserDetails3(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private System.IAsyncResult BeginGetUserDetails3(string Token, System.AsyncCallback callback, object asyncState) {
            Miberio.SPServiceClassHttpGet.GetUserDetails3Request1 inValue = new Miberio.SPServiceClassHttpGet.GetUserDetails3Request1();
            inValue.Token = Token;
            return ((Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet)(this)).BeginGetUserDetails3(inValue, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Miberio.SPServiceClassHttpGet.GetUserDetails3Response1 Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet.EndGetUserDetails3(System.IAsyncResult result) {
            return base.Channel.EndGetUserDetails3(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private string EndGetUserDetails3(System.IAsyncResult result) {
            Miberio.SPServiceClassHttpGet.GetUserDetails3Response1 retVal = ((Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet)(this)).EndGetUserDetails3(result);
            return retVal.@string;
        }
        
        private System.IAsyncResult OnBeginGetUserDetails3(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string Token = ((string)(inValues[0]));
            return this.BeginGetUserDetails3(Token, callback, asyncState);
        }
        
        private object[] OnEndGetUserDetails3(System.IAsyncResult result) {
            string retVal = this.EndGetUserDetails3(result);
            return new object[] {
                    retVal};
        }
        
        private void OnGetUserDetails3Completed(object state) {
            if ((this.GetUserDetails3Completed != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.GetUserDetails3Completed(this, new GetUserDetails3CompletedEventArgs1(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetUserDetails3Async(string Token) {
            this.GetUserDetails3Async(Token, null);
        }
        
        public void GetUserDetails3Async(string Token, object userState) {
            if ((this.onBeginGetUserDetails3Delegate == null)) {
                this.onBeginGetUserDetails3Delegate = new BeginOperationDelegate(this.OnBeginGetUserDetails3);
            }
            if ((this.onEndGetUserDetails3Delegate == null)) {
                this.onEndGetUserDetails3Delegate = new EndOperationDelegate(this.OnEndGetUserDetails3);
            }
            if ((this.onGetUserDetails3CompletedDelegate == null)) {
                this.onGetUserDetails3CompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetUserDetails3Completed);
            }
            base.InvokeAsync(this.onBeginGetUserDetails3Delegate, new object[] {
                        Token}, this.onEndGetUserDetails3Delegate, this.onGetUserDetails3CompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet.BeginRegisterUser(RegisterUserRequest1 request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginRegisterUser(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private System.IAsyncResult BeginRegisterUser(string FirstName, string Surname, string Nickname, string MemberAge, string MemberSex, string MemberEmail, string MemberPassword, System.AsyncCallback callback, object asyncState) {
            Miberio.SPServiceClassHttpGet.RegisterUserRequest1 inValue = new Miberio.SPServiceClassHttpGet.RegisterUserRequest1();
            inValue.FirstName = FirstName;
            inValue.Surname = Surname;
            inValue.Nickname = Nickname;
            inValue.MemberAge = MemberAge;
            inValue.MemberSex = MemberSex;
            inValue.MemberEmail = MemberEmail;
            inValue.MemberPassword = MemberPassword;
            return ((Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet)(this)).BeginRegisterUser(inValue, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Miberio.SPServiceClassHttpGet.RegisterUserResponse1 Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet.EndRegisterUser(System.IAsyncResult result) {
            return base.Channel.EndRegisterUser(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private string EndRegisterUser(System.IAsyncResult result) {
            Miberio.SPServiceClassHttpGet.RegisterUserResponse1 retVal = ((Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet)(this)).EndRegisterUser(result);
            return retVal.@string;
        }
        
        private System.IAsyncResult OnBeginRegisterUser(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string FirstName = ((string)(inValues[0]));
            string Surname = ((string)(inValues[1]));
            string Nickname = ((string)(inValues[2]));
            string MemberAge = ((string)(inValues[3]));
            string MemberSex = ((string)(inValues[4]));
            string MemberEmail = ((string)(inValues[5]));
            string MemberPassword = ((string)(inValues[6]));
            return this.BeginRegisterUser(FirstName, Surname, Nickname, MemberAge, MemberSex, MemberEmail, MemberPassword, callback, asyncState);
        }
        
        private object[] OnEndRegisterUser(System.IAsyncResult result) {
            string retVal = this.EndRegisterUser(result);
            return new object[] {
                    retVal};
        }
        
        private void OnRegisterUserCompleted(object state) {
            if ((this.RegisterUserCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.RegisterUserCompleted(this, new RegisterUserCompletedEventArgs1(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void RegisterUserAsync(string FirstName, string Surname, string Nickname, string MemberAge, string MemberSex, string MemberEmail, string MemberPassword) {
            this.RegisterUserAsync(FirstName, Surname, Nickname, MemberAge, MemberSex, MemberEmail, MemberPassword, null);
        }
        
        public void RegisterUserAsync(string FirstName, string Surname, string Nickname, string MemberAge, string MemberSex, string MemberEmail, string MemberPassword, object userState) {
            if ((this.onBeginRegisterUserDelegate == null)) {
                this.onBeginRegisterUserDelegate = new BeginOperationDelegate(this.OnBeginRegisterUser);
            }
            if ((this.onEndRegisterUserDelegate == null)) {
                this.onEndRegisterUserDelegate = new EndOperationDelegate(this.OnEndRegisterUser);
            }
            if ((this.onRegisterUserCompletedDelegate == null)) {
                this.onRegisterUserCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnRegisterUserCompleted);
            }
            base.InvokeAsync(this.onBeginRegisterUserDelegate, new object[] {
                        FirstName,
                        Surname,
                        Nickname,
                        MemberAge,
                        MemberSex,
                        MemberEmail,
                        MemberPassword}, this.onEndRegisterUserDelegate, this.onRegisterUserCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet.BeginUserEmailExists(UserEmailExistsRequest1 request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginUserEmailExists(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private System.IAsyncResult BeginUserEmailExists(string Email, System.AsyncCallback callback, object asyncState) {
            Miberio.SPServiceClassHttpGet.UserEmailExistsRequest1 inValue = new Miberio.SPServiceClassHttpGet.UserEmailExistsRequest1();
            inValue.Email = Email;
            return ((Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet)(this)).BeginUserEmailExists(inValue, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Miberio.SPServiceClassHttpGet.UserEmailExistsResponse1 Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet.EndUserEmailExists(System.IAsyncResult result) {
            return base.Channel.EndUserEmailExists(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private string EndUserEmailExists(System.IAsyncResult result) {
            Miberio.SPServiceClassHttpGet.UserEmailExistsResponse1 retVal = ((Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet)(this)).EndUserEmailExists(result);
            return retVal.@string;
        }
        
        private System.IAsyncResult OnBeginUserEmailExists(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string Email = ((string)(inValues[0]));
            return this.BeginUserEmailExists(Email, callback, asyncState);
        }
        
        private object[] OnEndUserEmailExists(System.IAsyncResult result) {
            string retVal = this.EndUserEmailExists(result);
            return new object[] {
                    retVal};
        }
        
        private void OnUserEmailExistsCompleted(object state) {
            if ((this.UserEmailExistsCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.UserEmailExistsCompleted(this, new UserEmailExistsCompletedEventArgs1(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void UserEmailExistsAsync(string Email) {
            this.UserEmailExistsAsync(Email, null);
        }
        
        public void UserEmailExistsAsync(string Email, object userState) {
            if ((this.onBeginUserEmailExistsDelegate == null)) {
                this.onBeginUserEmailExistsDelegate = new BeginOperationDelegate(this.OnBeginUserEmailExists);
            }
            if ((this.onEndUserEmailExistsDelegate == null)) {
                this.onEndUserEmailExistsDelegate = new EndOperationDelegate(this.OnEndUserEmailExists);
            }
            if ((this.onUserEmailExistsCompletedDelegate == null)) {
                this.onUserEmailExistsCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnUserEmailExistsCompleted);
            }
            base.InvokeAsync(this.onBeginUserEmailExistsDelegate, new object[] {
                        Email}, this.onEndUserEmailExistsDelegate, this.onUserEmailExistsCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet.BeginValidateId(ValidateIdRequest1 request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginValidateId(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private System.IAsyncResult BeginValidateId(string UserID, string Password, System.AsyncCallback callback, object asyncState) {
            Miberio.SPServiceClassHttpGet.ValidateIdRequest1 inValue = new Miberio.SPServiceClassHttpGet.ValidateIdRequest1();
            inValue.UserID = UserID;
            inValue.Password = Password;
            return ((Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet)(this)).BeginValidateId(inValue, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Miberio.SPServiceClassHttpGet.ValidateIdResponse1 Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet.EndValidateId(System.IAsyncResult result) {
            return base.Channel.EndValidateId(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private string EndValidateId(System.IAsyncResult result) {
            Miberio.SPServiceClassHttpGet.ValidateIdResponse1 retVal = ((Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet)(this)).EndValidateId(result);
            return retVal.@string;
        }
        
        private System.IAsyncResult OnBeginValidateId(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string UserID = ((string)(inValues[0]));
            string Password = ((string)(inValues[1]));
            return this.BeginValidateId(UserID, Password, callback, asyncState);
        }
        
        private object[] OnEndValidateId(System.IAsyncResult result) {
            string retVal = this.EndValidateId(result);
            return new object[] {
                    retVal};
        }
        
        private void OnValidateIdCompleted(object state) {
            if ((this.ValidateIdCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.ValidateIdCompleted(this, new ValidateIdCompletedEventArgs1(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void ValidateIdAsync(string UserID, string Password) {
            this.ValidateIdAsync(UserID, Password, null);
        }
        
        public void ValidateIdAsync(string UserID, string Password, object userState) {
            if ((this.onBeginValidateIdDelegate == null)) {
                this.onBeginValidateIdDelegate = new BeginOperationDelegate(this.OnBeginValidateId);
            }
            if ((this.onEndValidateIdDelegate == null)) {
                this.onEndValidateIdDelegate = new EndOperationDelegate(this.OnEndValidateId);
            }
            if ((this.onValidateIdCompletedDelegate == null)) {
                this.onValidateIdCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnValidateIdCompleted);
            }
            base.InvokeAsync(this.onBeginValidateIdDelegate, new object[] {
                        UserID,
                        Password}, this.onEndValidateIdDelegate, this.onValidateIdCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet.BeginValidateUser(ValidateUserRequest1 request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginValidateUser(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private System.IAsyncResult BeginValidateUser(string Email, string Password, System.AsyncCallback callback, object asyncState) {
            Miberio.SPServiceClassHttpGet.ValidateUserRequest1 inValue = new Miberio.SPServiceClassHttpGet.ValidateUserRequest1();
            inValue.Email = Email;
            inValue.Password = Password;
            return ((Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet)(this)).BeginValidateUser(inValue, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Miberio.SPServiceClassHttpGet.ValidateUserResponse1 Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet.EndValidateUser(System.IAsyncResult result) {
            return base.Channel.EndValidateUser(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private string EndValidateUser(System.IAsyncResult result) {
            Miberio.SPServiceClassHttpGet.ValidateUserResponse1 retVal = ((Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet)(this)).EndValidateUser(result);
            return retVal.@string;
        }
        
        private System.IAsyncResult OnBeginValidateUser(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string Email = ((string)(inValues[0]));
            string Password = ((string)(inValues[1]));
            return this.BeginValidateUser(Email, Password, callback, asyncState);
        }
        
        private object[] OnEndValidateUser(System.IAsyncResult result) {
            string retVal = this.EndValidateUser(result);
            return new object[] {
                    retVal};
        }
        
        private void OnValidateUserCompleted(object state) {
            if ((this.ValidateUserCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.ValidateUserCompleted(this, new ValidateUserCompletedEventArgs1(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void ValidateUserAsync(string Email, string Password) {
            this.ValidateUserAsync(Email, Password, null);
        }
        
        public void ValidateUserAsync(string Email, string Password, object userState) {
            if ((this.onBeginValidateUserDelegate == null)) {
                this.onBeginValidateUserDelegate = new BeginOperationDelegate(this.OnBeginValidateUser);
            }
            if ((this.onEndValidateUserDelegate == null)) {
                this.onEndValidateUserDelegate = new EndOperationDelegate(this.OnEndValidateUser);
            }
            if ((this.onValidateUserCompletedDelegate == null)) {
                this.onValidateUserCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnValidateUserCompleted);
            }
            base.InvokeAsync(this.onBeginValidateUserDelegate, new object[] {
                        Email,
                        Password}, this.onEndValidateUserDelegate, this.onValidateUserCompletedDelegate, userState);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet.BeginUpdateDiary(UpdateDiaryRequest1 request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginUpdateDiary(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private System.IAsyncResult BeginUpdateDiary(string Token, string DateConsumed, string MealType, string MealStatus, string ImageBASE64, System.AsyncCallback callback, object asyncState) {
            Miberio.SPServiceClassHttpGet.UpdateDiaryRequest1 inValue = new Miberio.SPServiceClassHttpGet.UpdateDiaryRequest1();
            inValue.Token = Token;
            inValue.DateConsumed = DateConsumed;
            inValue.MealType = MealType;
            inValue.MealStatus = MealStatus;
            inValue.ImageBASE64 = ImageBASE64;
            return ((Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet)(this)).BeginUpdateDiary(inValue, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Miberio.SPServiceClassHttpGet.UpdateDiaryResponse1 Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet.EndUpdateDiary(System.IAsyncResult result) {
            return base.Channel.EndUpdateDiary(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private string EndUpdateDiary(System.IAsyncResult result) {
            Miberio.SPServiceClassHttpGet.UpdateDiaryResponse1 retVal = ((Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet)(this)).EndUpdateDiary(result);
            return retVal.@string;
        }
        
        private System.IAsyncResult OnBeginUpdateDiary(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string Token = ((string)(inValues[0]));
            string DateConsumed = ((string)(inValues[1]));
            string MealType = ((string)(inValues[2]));
            string MealStatus = ((string)(inValues[3]));
            string ImageBASE64 = ((string)(inValues[4]));
            return this.BeginUpdateDiary(Token, DateConsumed, MealType, MealStatus, ImageBASE64, callback, asyncState);
        }
        
        private object[] OnEndUpdateDiary(System.IAsyncResult result) {
            string retVal = this.EndUpdateDiary(result);
            return new object[] {
                    retVal};
        }
        
        private void OnUpdateDiaryCompleted(object state) {
            if ((this.UpdateDiaryCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.UpdateDiaryCompleted(this, new UpdateDiaryCompletedEventArgs1(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void UpdateDiaryAsync(string Token, string DateConsumed, string MealType, string MealStatus, string ImageBASE64) {
            this.UpdateDiaryAsync(Token, DateConsumed, MealType, MealStatus, ImageBASE64, null);
        }
        
        public void UpdateDiaryAsync(string Token, string DateConsumed, string MealType, string MealStatus, string ImageBASE64, object userState) {
            if ((this.onBeginUpdateDiaryDelegate == null)) {
                this.onBeginUpdateDiaryDelegate = new BeginOperationDelegate(this.OnBeginUpdateDiary);
            }
            if ((this.onEndUpdateDiaryDelegate == null)) {
                this.onEndUpdateDiaryDelegate = new EndOperationDelegate(this.OnEndUpdateDiary);
            }
            if ((this.onUpdateDiaryCompletedDelegate == null)) {
                this.onUpdateDiaryCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnUpdateDiaryCompleted);
            }
            base.InvokeAsync(this.onBeginUpdateDiaryDelegate, new object[] {
                        Token,
                        DateConsumed,
                        MealType,
                        MealStatus,
                        ImageBASE64}, this.onEndUpdateDiaryDelegate, this.onUpdateDiaryCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet.BeginGetFoodDiaryDataDaily(GetFoodDiaryDataDailyRequest1 request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetFoodDiaryDataDaily(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private System.IAsyncResult BeginGetFoodDiaryDataDaily(string Token, string DateConsumed, System.AsyncCallback callback, object asyncState) {
            Miberio.SPServiceClassHttpGet.GetFoodDiaryDataDailyRequest1 inValue = new Miberio.SPServiceClassHttpGet.GetFoodDiaryDataDailyRequest1();
            inValue.Token = Token;
            inValue.DateConsumed = DateConsumed;
            return ((Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet)(this)).BeginGetFoodDiaryDataDaily(inValue, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Miberio.SPServiceClassHttpGet.GetFoodDiaryDataDailyResponse1 Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet.EndGetFoodDiaryDataDaily(System.IAsyncResult result) {
            return base.Channel.EndGetFoodDiaryDataDaily(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private string EndGetFoodDiaryDataDaily(System.IAsyncResult result) {
            Miberio.SPServiceClassHttpGet.GetFoodDiaryDataDailyResponse1 retVal = ((Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet)(this)).EndGetFoodDiaryDataDaily(result);
            return retVal.@string;
        }
        
        private System.IAsyncResult OnBeginGetFoodDiaryDataDaily(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string Token = ((string)(inValues[0]));
            string DateConsumed = ((string)(inValues[1]));
            return this.BeginGetFoodDiaryDataDaily(Token, DateConsumed, callback, asyncState);
        }
        
        private object[] OnEndGetFoodDiaryDataDaily(System.IAsyncResult result) {
            string retVal = this.EndGetFoodDiaryDataDaily(result);
            return new object[] {
                    retVal};
        }
        
        private void OnGetFoodDiaryDataDailyCompleted(object state) {
            if ((this.GetFoodDiaryDataDailyCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.GetFoodDiaryDataDailyCompleted(this, new GetFoodDiaryDataDailyCompletedEventArgs1(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetFoodDiaryDataDailyAsync(string Token, string DateConsumed) {
            this.GetFoodDiaryDataDailyAsync(Token, DateConsumed, null);
        }
        
        public void GetFoodDiaryDataDailyAsync(string Token, string DateConsumed, object userState) {
            if ((this.onBeginGetFoodDiaryDataDailyDelegate == null)) {
                this.onBeginGetFoodDiaryDataDailyDelegate = new BeginOperationDelegate(this.OnBeginGetFoodDiaryDataDaily);
            }
            if ((this.onEndGetFoodDiaryDataDailyDelegate == null)) {
                this.onEndGetFoodDiaryDataDailyDelegate = new EndOperationDelegate(this.OnEndGetFoodDiaryDataDaily);
            }
            if ((this.onGetFoodDiaryDataDailyCompletedDelegate == null)) {
                this.onGetFoodDiaryDataDailyCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetFoodDiaryDataDailyCompleted);
            }
            base.InvokeAsync(this.onBeginGetFoodDiaryDataDailyDelegate, new object[] {
                        Token,
                        DateConsumed}, this.onEndGetFoodDiaryDataDailyDelegate, this.onGetFoodDiaryDataDailyCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet.BeginUploadData(UploadDataRequest1 request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginUploadData(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private System.IAsyncResult BeginUploadData(string Token, string DeviceType, string LogDate, string Data1, string Data2, string Data3, string Data4, string Data5, string Data6, string RawData, System.AsyncCallback callback, object asyncState) {
            Miberio.SPServiceClassHttpGet.UploadDataRequest1 inValue = new Miberio.SPServiceClassHttpGet.UploadDataRequest1();
            inValue.Token = Token;
            inValue.DeviceType = DeviceType;
            inValue.LogDate = LogDate;
            inValue.Data1 = Data1;
            inValue.Data2 = Data2;
            inValue.Data3 = Data3;
            inValue.Data4 = Data4;
            inValue.Data5 = Data5;
            inValue.Data6 = Data6;
            inValue.RawData = RawData;
            return ((Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet)(this)).BeginUploadData(inValue, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Miberio.SPServiceClassHttpGet.UploadDataResponse1 Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet.EndUploadData(System.IAsyncResult result) {
            return base.Channel.EndUploadData(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private string EndUploadData(System.IAsyncResult result) {
            Miberio.SPServiceClassHttpGet.UploadDataResponse1 retVal = ((Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet)(this)).EndUploadData(result);
            return retVal.@string;
        }
        
        private System.IAsyncResult OnBeginUploadData(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string Token = ((string)(inValues[0]));
            string DeviceType = ((string)(inValues[1]));
            string LogDate = ((string)(inValues[2]));
            string Data1 = ((string)(inValues[3]));
            string Data2 = ((string)(inValues[4]));
            string Data3 = ((string)(inValues[5]));
            string Data4 = ((string)(inValues[6]));
            string Data5 = ((string)(inValues[7]));
            string Data6 = ((string)(inValues[8]));
            string RawData = ((string)(inValues[9]));
            return this.BeginUploadData(Token, DeviceType, LogDate, Data1, Data2, Data3, Data4, Data5, Data6, RawData, callback, asyncState);
        }
        
        private object[] OnEndUploadData(System.IAsyncResult result) {
            string retVal = this.EndUploadData(result);
            return new object[] {
                    retVal};
        }
        
        private void OnUploadDataCompleted(object state) {
            if ((this.UploadDataCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.UploadDataCompleted(this, new UploadDataCompletedEventArgs1(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void UploadDataAsync(string Token, string DeviceType, string LogDate, string Data1, string Data2, string Data3, string Data4, string Data5, string Data6, string RawData) {
            this.UploadDataAsync(Token, DeviceType, LogDate, Data1, Data2, Data3, Data4, Data5, Data6, RawData, null);
        }
        
        public void UploadDataAsync(string Token, string DeviceType, string LogDate, string Data1, string Data2, string Data3, string Data4, string Data5, string Data6, string RawData, object userState) {
            if ((this.onBeginUploadDataDelegate == null)) {
                this.onBeginUploadDataDelegate = new BeginOperationDelegate(this.OnBeginUploadData);
            }
            if ((this.onEndUploadDataDelegate == null)) {
                this.onEndUploadDataDelegate = new EndOperationDelegate(this.OnEndUploadData);
            }
            if ((this.onUploadDataCompletedDelegate == null)) {
                this.onUploadDataCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnUploadDataCompleted);
            }
            base.InvokeAsync(this.onBeginUploadDataDelegate, new object[] {
                        Token,
                        DeviceType,
                        LogDate,
                        Data1,
                        Data2,
                        Data3,
                        Data4,
                        Data5,
                        Data6,
                        RawData}, this.onEndUploadDataDelegate, this.onUploadDataCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet.BeginInviteUserToGroup(InviteUserToGroupRequest1 request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginInviteUserToGroup(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private System.IAsyncResult BeginInviteUserToGroup(string Token, string GroupID, string Email, System.AsyncCallback callback, object asyncState) {
            Miberio.SPServiceClassHttpGet.InviteUserToGroupRequest1 inValue = new Miberio.SPServiceClassHttpGet.InviteUserToGroupRequest1();
            inValue.Token = Token;
            inValue.GroupID = GroupID;
            inValue.Email = Email;
            return ((Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet)(this)).BeginInviteUserToGroup(inValue, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Miberio.SPServiceClassHttpGet.InviteUserToGroupResponse1 Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet.EndInviteUserToGroup(System.IAsyncResult result) {
            return base.Channel.EndInviteUserToGroup(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private string EndInviteUserToGroup(System.IAsyncResult result) {
            Miberio.SPServiceClassHttpGet.InviteUserToGroupResponse1 retVal = ((Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet)(this)).EndInviteUserToGroup(result);
            return retVal.@string;
        }
        
        private System.IAsyncResult OnBeginInviteUserToGroup(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string Token = ((string)(inValues[0]));
            string GroupID = ((string)(inValues[1]));
            string Email = ((string)(inValues[2]));
            return this.BeginInviteUserToGroup(Token, GroupID, Email, callback, asyncState);
        }
        
        private object[] OnEndInviteUserToGroup(System.IAsyncResult result) {
            string retVal = this.EndInviteUserToGroup(result);
            return new object[] {
                    retVal};
        }
        
        private void OnInviteUserToGroupCompleted(object state) {
            if ((this.InviteUserToGroupCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.InviteUserToGroupCompleted(this, new InviteUserToGroupCompletedEventArgs1(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void InviteUserToGroupAsync(string Token, string GroupID, string Email) {
            this.InviteUserToGroupAsync(Token, GroupID, Email, null);
        }
        
        public void InviteUserToGroupAsync(string Token, string GroupID, string Email, object userState) {
            if ((this.onBeginInviteUserToGroupDelegate == null)) {
                this.onBeginInviteUserToGroupDelegate = new BeginOperationDelegate(this.OnBeginInviteUserToGroup);
            }
            if ((this.onEndInviteUserToGroupDelegate == null)) {
                this.onEndInviteUserToGroupDelegate = new EndOperationDelegate(this.OnEndInviteUserToGroup);
            }
            if ((this.onInviteUserToGroupCompletedDelegate == null)) {
                this.onInviteUserToGroupCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnInviteUserToGroupCompleted);
            }
            base.InvokeAsync(this.onBeginInviteUserToGroupDelegate, new object[] {
                        Token,
                        GroupID,
                        Email}, this.onEndInviteUserToGroupDelegate, this.onInviteUserToGroupCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet.BeginJoinGroup(JoinGroupRequest1 request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginJoinGroup(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private System.IAsyncResult BeginJoinGroup(string Token, string GroupID, System.AsyncCallback callback, object asyncState) {
            Miberio.SPServiceClassHttpGet.JoinGroupRequest1 inValue = new Miberio.SPServiceClassHttpGet.JoinGroupRequest1();
            inValue.Token = Token;
            inValue.GroupID = GroupID;
            return ((Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet)(this)).BeginJoinGroup(inValue, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Miberio.SPServiceClassHttpGet.JoinGroupResponse1 Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet.EndJoinGroup(System.IAsyncResult result) {
            return base.Channel.EndJoinGroup(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private string EndJoinGroup(System.IAsyncResult result) {
            Miberio.SPServiceClassHttpGet.JoinGroupResponse1 retVal = ((Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet)(this)).EndJoinGroup(result);
            return retVal.@string;
        }
        
        private System.IAsyncResult OnBeginJoinGroup(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string Token = ((string)(inValues[0]));
            string GroupID = ((string)(inValues[1]));
            return this.BeginJoinGroup(Token, GroupID, callback, asyncState);
        }
        
        private object[] OnEndJoinGroup(System.IAsyncResult result) {
            string retVal = this.EndJoinGroup(result);
            return new object[] {
                    retVal};
        }
        
        private void OnJoinGroupCompleted(object state) {
            if ((this.JoinGroupCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.JoinGroupCompleted(this, new JoinGroupCompletedEventArgs1(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void JoinGroupAsync(string Token, string GroupID) {
            this.JoinGroupAsync(Token, GroupID, null);
        }
        
        public void JoinGroupAsync(string Token, string GroupID, object userState) {
            if ((this.onBeginJoinGroupDelegate == null)) {
                this.onBeginJoinGroupDelegate = new BeginOperationDelegate(this.OnBeginJoinGroup);
            }
            if ((this.onEndJoinGroupDelegate == null)) {
                this.onEndJoinGroupDelegate = new EndOperationDelegate(this.OnEndJoinGroup);
            }
            if ((this.onJoinGroupCompletedDelegate == null)) {
                this.onJoinGroupCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnJoinGroupCompleted);
            }
            base.InvokeAsync(this.onBeginJoinGroupDelegate, new object[] {
                        Token,
                        GroupID}, this.onEndJoinGroupDelegate, this.onJoinGroupCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet.BeginGetGroups(GetGroupsRequest1 request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetGroups(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private System.IAsyncResult BeginGetGroups(string Token, System.AsyncCallback callback, object asyncState) {
            Miberio.SPServiceClassHttpGet.GetGroupsRequest1 inValue = new Miberio.SPServiceClassHttpGet.GetGroupsRequest1();
            inValue.Token = Token;
            return ((Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet)(this)).BeginGetGroups(inValue, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Miberio.SPServiceClassHttpGet.GetGroupsResponse1 Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet.EndGetGroups(System.IAsyncResult result) {
            return base.Channel.EndGetGroups(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private string EndGetGroups(System.IAsyncResult result) {
            Miberio.SPServiceClassHttpGet.GetGroupsResponse1 retVal = ((Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet)(this)).EndGetGroups(result);
            return retVal.@string;
        }
        
        private System.IAsyncResult OnBeginGetGroups(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string Token = ((string)(inValues[0]));
            return this.BeginGetGroups(Token, callback, asyncState);
        }
        
        private object[] OnEndGetGroups(System.IAsyncResult result) {
            string retVal = this.EndGetGroups(result);
            return new object[] {
                    retVal};
        }
        
        private void OnGetGroupsCompleted(object state) {
            if ((this.GetGroupsCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.GetGroupsCompleted(this, new GetGroupsCompletedEventArgs1(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetGroupsAsync(string Token) {
            this.GetGroupsAsync(Token, null);
        }
        
        public void GetGroupsAsync(string Token, object userState) {
            if ((this.onBeginGetGroupsDelegate == null)) {
                this.onBeginGetGroupsDelegate = new BeginOperationDelegate(this.OnBeginGetGroups);
            }
            if ((this.onEndGetGroupsDelegate == null)) {
                this.onEndGetGroupsDelegate = new EndOperationDelegate(this.OnEndGetGroups);
            }
            if ((this.onGetGroupsCompletedDelegate == null)) {
                this.onGetGroupsCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetGroupsCompleted);
            }
            base.InvokeAsync(this.onBeginGetGroupsDelegate, new object[] {
                        Token}, this.onEndGetGroupsDelegate, this.onGetGroupsCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet.BeginGetGroupDataSummary(GetGroupDataSummaryRequest1 request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetGroupDataSummary(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private System.IAsyncResult BeginGetGroupDataSummary(string Token, string GroupID, string DaysToChart, System.AsyncCallback callback, object asyncState) {
            Miberio.SPServiceClassHttpGet.GetGroupDataSummaryRequest1 inValue = new Miberio.SPServiceClassHttpGet.GetGroupDataSummaryRequest1();
            inValue.Token = Token;
            inValue.GroupID = GroupID;
            inValue.DaysToChart = DaysToChart;
            return ((Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet)(this)).BeginGetGroupDataSummary(inValue, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Miberio.SPServiceClassHttpGet.GetGroupDataSummaryResponse1 Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet.EndGetGroupDataSummary(System.IAsyncResult result) {
            return base.Channel.EndGetGroupDataSummary(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private string EndGetGroupDataSummary(System.IAsyncResult result) {
            Miberio.SPServiceClassHttpGet.GetGroupDataSummaryResponse1 retVal = ((Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet)(this)).EndGetGroupDataSummary(result);
            return retVal.@string;
        }
        
        private System.IAsyncResult OnBeginGetGroupDataSummary(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string Token = ((string)(inValues[0]));
            string GroupID = ((string)(inValues[1]));
            string DaysToChart = ((string)(inValues[2]));
            return this.BeginGetGroupDataSummary(Token, GroupID, DaysToChart, callback, asyncState);
        }
        
        private object[] OnEndGetGroupDataSummary(System.IAsyncResult result) {
            string retVal = this.EndGetGroupDataSummary(result);
            return new object[] {
                    retVal};
        }
        
        private void OnGetGroupDataSummaryCompleted(object state) {
            if ((this.GetGroupDataSummaryCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.GetGroupDataSummaryCompleted(this, new GetGroupDataSummaryCompletedEventArgs1(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetGroupDataSummaryAsync(string Token, string GroupID, string DaysToChart) {
            this.GetGroupDataSummaryAsync(Token, GroupID, DaysToChart, null);
        }
        
        public void GetGroupDataSummaryAsync(string Token, string GroupID, string DaysToChart, object userState) {
            if ((this.onBeginGetGroupDataSummaryDelegate == null)) {
                this.onBeginGetGroupDataSummaryDelegate = new BeginOperationDelegate(this.OnBeginGetGroupDataSummary);
            }
            if ((this.onEndGetGroupDataSummaryDelegate == null)) {
                this.onEndGetGroupDataSummaryDelegate = new EndOperationDelegate(this.OnEndGetGroupDataSummary);
            }
            if ((this.onGetGroupDataSummaryCompletedDelegate == null)) {
                this.onGetGroupDataSummaryCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetGroupDataSummaryCompleted);
            }
            base.InvokeAsync(this.onBeginGetGroupDataSummaryDelegate, new object[] {
                        Token,
                        GroupID,
                        DaysToChart}, this.onEndGetGroupDataSummaryDelegate, this.onGetGroupDataSummaryCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet.BeginSearchGroups(SearchGroupsRequest1 request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginSearchGroups(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private System.IAsyncResult BeginSearchGroups(string Token, string SearchKeywords, System.AsyncCallback callback, object asyncState) {
            Miberio.SPServiceClassHttpGet.SearchGroupsRequest1 inValue = new Miberio.SPServiceClassHttpGet.SearchGroupsRequest1();
            inValue.Token = Token;
            inValue.SearchKeywords = SearchKeywords;
            return ((Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet)(this)).BeginSearchGroups(inValue, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Miberio.SPServiceClassHttpGet.SearchGroupsResponse1 Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet.EndSearchGroups(System.IAsyncResult result) {
            return base.Channel.EndSearchGroups(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private string EndSearchGroups(System.IAsyncResult result) {
            Miberio.SPServiceClassHttpGet.SearchGroupsResponse1 retVal = ((Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet)(this)).EndSearchGroups(result);
            return retVal.@string;
        }
        
        private System.IAsyncResult OnBeginSearchGroups(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string Token = ((string)(inValues[0]));
            string SearchKeywords = ((string)(inValues[1]));
            return this.BeginSearchGroups(Token, SearchKeywords, callback, asyncState);
        }
        
        private object[] OnEndSearchGroups(System.IAsyncResult result) {
            string retVal = this.EndSearchGroups(result);
            return new object[] {
                    retVal};
        }
        
        private void OnSearchGroupsCompleted(object state) {
            if ((this.SearchGroupsCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.SearchGroupsCompleted(this, new SearchGroupsCompletedEventArgs1(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void SearchGroupsAsync(string Token, string SearchKeywords) {
            this.SearchGroupsAsync(Token, SearchKeywords, null);
        }
        
        public void SearchGroupsAsync(string Token, string SearchKeywords, object userState) {
            if ((this.onBeginSearchGroupsDelegate == null)) {
                this.onBeginSearchGroupsDelegate = new BeginOperationDelegate(this.OnBeginSearchGroups);
            }
            if ((this.onEndSearchGroupsDelegate == null)) {
                this.onEndSearchGroupsDelegate = new EndOperationDelegate(this.OnEndSearchGroups);
            }
            if ((this.onSearchGroupsCompletedDelegate == null)) {
                this.onSearchGroupsCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnSearchGroupsCompleted);
            }
            base.InvokeAsync(this.onBeginSearchGroupsDelegate, new object[] {
                        Token,
                        SearchKeywords}, this.onEndSearchGroupsDelegate, this.onSearchGroupsCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet.BeginCreateGroup(CreateGroupRequest1 request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginCreateGroup(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private System.IAsyncResult BeginCreateGroup(string Token, string GroupID, string GroupName, string GroupTagline, string GroupDescription, string PrivacySetting, System.AsyncCallback callback, object asyncState) {
            Miberio.SPServiceClassHttpGet.CreateGroupRequest1 inValue = new Miberio.SPServiceClassHttpGet.CreateGroupRequest1();
            inValue.Token = Token;
            inValue.GroupID = GroupID;
            inValue.GroupName = GroupName;
            inValue.GroupTagline = GroupTagline;
            inValue.GroupDescription = GroupDescription;
            inValue.PrivacySetting = PrivacySetting;
            return ((Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet)(this)).BeginCreateGroup(inValue, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Miberio.SPServiceClassHttpGet.CreateGroupResponse1 Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet.EndCreateGroup(System.IAsyncResult result) {
            return base.Channel.EndCreateGroup(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private string EndCreateGroup(System.IAsyncResult result) {
            Miberio.SPServiceClassHttpGet.CreateGroupResponse1 retVal = ((Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet)(this)).EndCreateGroup(result);
            return retVal.@string;
        }
        
        private System.IAsyncResult OnBeginCreateGroup(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string Token = ((string)(inValues[0]));
            string GroupID = ((string)(inValues[1]));
            string GroupName = ((string)(inValues[2]));
            string GroupTagline = ((string)(inValues[3]));
            string GroupDescription = ((string)(inValues[4]));
            string PrivacySetting = ((string)(inValues[5]));
            return this.BeginCreateGroup(Token, GroupID, GroupName, GroupTagline, GroupDescription, PrivacySetting, callback, asyncState);
        }
        
        private object[] OnEndCreateGroup(System.IAsyncResult result) {
            string retVal = this.EndCreateGroup(result);
            return new object[] {
                    retVal};
        }
        
        private void OnCreateGroupCompleted(object state) {
            if ((this.CreateGroupCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.CreateGroupCompleted(this, new CreateGroupCompletedEventArgs1(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void CreateGroupAsync(string Token, string GroupID, string GroupName, string GroupTagline, string GroupDescription, string PrivacySetting) {
            this.CreateGroupAsync(Token, GroupID, GroupName, GroupTagline, GroupDescription, PrivacySetting, null);
        }
        
        public void CreateGroupAsync(string Token, string GroupID, string GroupName, string GroupTagline, string GroupDescription, string PrivacySetting, object userState) {
            if ((this.onBeginCreateGroupDelegate == null)) {
                this.onBeginCreateGroupDelegate = new BeginOperationDelegate(this.OnBeginCreateGroup);
            }
            if ((this.onEndCreateGroupDelegate == null)) {
                this.onEndCreateGroupDelegate = new EndOperationDelegate(this.OnEndCreateGroup);
            }
            if ((this.onCreateGroupCompletedDelegate == null)) {
                this.onCreateGroupCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnCreateGroupCompleted);
            }
            base.InvokeAsync(this.onBeginCreateGroupDelegate, new object[] {
                        Token,
                        GroupID,
                        GroupName,
                        GroupTagline,
                        GroupDescription,
                        PrivacySetting}, this.onEndCreateGroupDelegate, this.onCreateGroupCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet.BeginLeaveGroup(LeaveGroupRequest1 request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginLeaveGroup(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private System.IAsyncResult BeginLeaveGroup(string Token, string GroupID, System.AsyncCallback callback, object asyncState) {
            Miberio.SPServiceClassHttpGet.LeaveGroupRequest1 inValue = new Miberio.SPServiceClassHttpGet.LeaveGroupRequest1();
            inValue.Token = Token;
            inValue.GroupID = GroupID;
            return ((Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet)(this)).BeginLeaveGroup(inValue, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Miberio.SPServiceClassHttpGet.LeaveGroupResponse1 Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet.EndLeaveGroup(System.IAsyncResult result) {
            return base.Channel.EndLeaveGroup(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private string EndLeaveGroup(System.IAsyncResult result) {
            Miberio.SPServiceClassHttpGet.LeaveGroupResponse1 retVal = ((Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet)(this)).EndLeaveGroup(result);
            return retVal.@string;
        }
        
        private System.IAsyncResult OnBeginLeaveGroup(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string Token = ((string)(inValues[0]));
            string GroupID = ((string)(inValues[1]));
            return this.BeginLeaveGroup(Token, GroupID, callback, asyncState);
        }
        
        private object[] OnEndLeaveGroup(System.IAsyncResult result) {
            string retVal = this.EndLeaveGroup(result);
            return new object[] {
                    retVal};
        }
        
        private void OnLeaveGroupCompleted(object state) {
            if ((this.LeaveGroupCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.LeaveGroupCompleted(this, new LeaveGroupCompletedEventArgs1(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void LeaveGroupAsync(string Token, string GroupID) {
            this.LeaveGroupAsync(Token, GroupID, null);
        }
        
        public void LeaveGroupAsync(string Token, string GroupID, object userState) {
            if ((this.onBeginLeaveGroupDelegate == null)) {
                this.onBeginLeaveGroupDelegate = new BeginOperationDelegate(this.OnBeginLeaveGroup);
            }
            if ((this.onEndLeaveGroupDelegate == null)) {
                this.onEndLeaveGroupDelegate = new EndOperationDelegate(this.OnEndLeaveGroup);
            }
            if ((this.onLeaveGroupCompletedDelegate == null)) {
                this.onLeaveGroupCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnLeaveGroupCompleted);
            }
            base.InvokeAsync(this.onBeginLeaveGroupDelegate, new object[] {
                        Token,
                        GroupID}, this.onEndLeaveGroupDelegate, this.onLeaveGroupCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet.BeginYourData(YourDataRequest1 request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginYourData(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private System.IAsyncResult BeginYourData(string Token, string fromDate, string toDate, System.AsyncCallback callback, object asyncState) {
            Miberio.SPServiceClassHttpGet.YourDataRequest1 inValue = new Miberio.SPServiceClassHttpGet.YourDataRequest1();
            inValue.Token = Token;
            inValue.fromDate = fromDate;
            inValue.toDate = toDate;
            return ((Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet)(this)).BeginYourData(inValue, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Miberio.SPServiceClassHttpGet.YourDataResponse1 Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet.EndYourData(System.IAsyncResult result) {
            return base.Channel.EndYourData(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private string EndYourData(System.IAsyncResult result) {
            Miberio.SPServiceClassHttpGet.YourDataResponse1 retVal = ((Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet)(this)).EndYourData(result);
            return retVal.@string;
        }
        
        private System.IAsyncResult OnBeginYourData(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string Token = ((string)(inValues[0]));
            string fromDate = ((string)(inValues[1]));
            string toDate = ((string)(inValues[2]));
            return this.BeginYourData(Token, fromDate, toDate, callback, asyncState);
        }
        
        private object[] OnEndYourData(System.IAsyncResult result) {
            string retVal = this.EndYourData(result);
            return new object[] {
                    retVal};
        }
        
        private void OnYourDataCompleted(object state) {
            if ((this.YourDataCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.YourDataCompleted(this, new YourDataCompletedEventArgs1(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void YourDataAsync(string Token, string fromDate, string toDate) {
            this.YourDataAsync(Token, fromDate, toDate, null);
        }
        
        public void YourDataAsync(string Token, string fromDate, string toDate, object userState) {
            if ((this.onBeginYourDataDelegate == null)) {
                this.onBeginYourDataDelegate = new BeginOperationDelegate(this.OnBeginYourData);
            }
            if ((this.onEndYourDataDelegate == null)) {
                this.onEndYourDataDelegate = new EndOperationDelegate(this.OnEndYourData);
            }
            if ((this.onYourDataCompletedDelegate == null)) {
                this.onYourDataCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnYourDataCompleted);
            }
            base.InvokeAsync(this.onBeginYourDataDelegate, new object[] {
                        Token,
                        fromDate,
                        toDate}, this.onEndYourDataDelegate, this.onYourDataCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet.BeginRewardPoints(RewardPointsRequest1 request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginRewardPoints(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private System.IAsyncResult BeginRewardPoints(string Token, System.AsyncCallback callback, object asyncState) {
            Miberio.SPServiceClassHttpGet.RewardPointsRequest1 inValue = new Miberio.SPServiceClassHttpGet.RewardPointsRequest1();
            inValue.Token = Token;
            return ((Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet)(this)).BeginRewardPoints(inValue, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Miberio.SPServiceClassHttpGet.RewardPointsResponse1 Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet.EndRewardPoints(System.IAsyncResult result) {
            return base.Channel.EndRewardPoints(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private string EndRewardPoints(System.IAsyncResult result) {
            Miberio.SPServiceClassHttpGet.RewardPointsResponse1 retVal = ((Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet)(this)).EndRewardPoints(result);
            return retVal.@string;
        }
        
        private System.IAsyncResult OnBeginRewardPoints(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string Token = ((string)(inValues[0]));
            return this.BeginRewardPoints(Token, callback, asyncState);
        }
        
        private object[] OnEndRewardPoints(System.IAsyncResult result) {
            string retVal = this.EndRewardPoints(result);
            return new object[] {
                    retVal};
        }
        
        private void OnRewardPointsCompleted(object state) {
            if ((this.RewardPointsCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.RewardPointsCompleted(this, new RewardPointsCompletedEventArgs1(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void RewardPointsAsync(string Token) {
            this.RewardPointsAsync(Token, null);
        }
        
        public void RewardPointsAsync(string Token, object userState) {
            if ((this.onBeginRewardPointsDelegate == null)) {
                this.onBeginRewardPointsDelegate = new BeginOperationDelegate(this.OnBeginRewardPoints);
            }
            if ((this.onEndRewardPointsDelegate == null)) {
                this.onEndRewardPointsDelegate = new EndOperationDelegate(this.OnEndRewardPoints);
            }
            if ((this.onRewardPointsCompletedDelegate == null)) {
                this.onRewardPointsCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnRewardPointsCompleted);
            }
            base.InvokeAsync(this.onBeginRewardPointsDelegate, new object[] {
                        Token}, this.onEndRewardPointsDelegate, this.onRewardPointsCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet.BeginDonateRewards(DonateRewardsRequest1 request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginDonateRewards(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private System.IAsyncResult BeginDonateRewards(string Token, string GroupID, string DonatedPoints, System.AsyncCallback callback, object asyncState) {
            Miberio.SPServiceClassHttpGet.DonateRewardsRequest1 inValue = new Miberio.SPServiceClassHttpGet.DonateRewardsRequest1();
            inValue.Token = Token;
            inValue.GroupID = GroupID;
            inValue.DonatedPoints = DonatedPoints;
            return ((Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet)(this)).BeginDonateRewards(inValue, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Miberio.SPServiceClassHttpGet.DonateRewardsResponse1 Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet.EndDonateRewards(System.IAsyncResult result) {
            return base.Channel.EndDonateRewards(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private string EndDonateRewards(System.IAsyncResult result) {
            Miberio.SPServiceClassHttpGet.DonateRewardsResponse1 retVal = ((Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet)(this)).EndDonateRewards(result);
            return retVal.@string;
        }
        
        private System.IAsyncResult OnBeginDonateRewards(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string Token = ((string)(inValues[0]));
            string GroupID = ((string)(inValues[1]));
            string DonatedPoints = ((string)(inValues[2]));
            return this.BeginDonateRewards(Token, GroupID, DonatedPoints, callback, asyncState);
        }
        
        private object[] OnEndDonateRewards(System.IAsyncResult result) {
            string retVal = this.EndDonateRewards(result);
            return new object[] {
                    retVal};
        }
        
        private void OnDonateRewardsCompleted(object state) {
            if ((this.DonateRewardsCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.DonateRewardsCompleted(this, new DonateRewardsCompletedEventArgs1(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void DonateRewardsAsync(string Token, string GroupID, string DonatedPoints) {
            this.DonateRewardsAsync(Token, GroupID, DonatedPoints, null);
        }
        
        public void DonateRewardsAsync(string Token, string GroupID, string DonatedPoints, object userState) {
            if ((this.onBeginDonateRewardsDelegate == null)) {
                this.onBeginDonateRewardsDelegate = new BeginOperationDelegate(this.OnBeginDonateRewards);
            }
            if ((this.onEndDonateRewardsDelegate == null)) {
                this.onEndDonateRewardsDelegate = new EndOperationDelegate(this.OnEndDonateRewards);
            }
            if ((this.onDonateRewardsCompletedDelegate == null)) {
                this.onDonateRewardsCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnDonateRewardsCompleted);
            }
            base.InvokeAsync(this.onBeginDonateRewardsDelegate, new object[] {
                        Token,
                        GroupID,
                        DonatedPoints}, this.onEndDonateRewardsDelegate, this.onDonateRewardsCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet.BeginGetGroupMessages(GetGroupMessagesRequest1 request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetGroupMessages(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private System.IAsyncResult BeginGetGroupMessages(string Token, string GroupID, string SinceDate, System.AsyncCallback callback, object asyncState) {
            Miberio.SPServiceClassHttpGet.GetGroupMessagesRequest1 inValue = new Miberio.SPServiceClassHttpGet.GetGroupMessagesRequest1();
            inValue.Token = Token;
            inValue.GroupID = GroupID;
            inValue.SinceDate = SinceDate;
            return ((Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet)(this)).BeginGetGroupMessages(inValue, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Miberio.SPServiceClassHttpGet.GetGroupMessagesResponse1 Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet.EndGetGroupMessages(System.IAsyncResult result) {
            return base.Channel.EndGetGroupMessages(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private string EndGetGroupMessages(System.IAsyncResult result) {
            Miberio.SPServiceClassHttpGet.GetGroupMessagesResponse1 retVal = ((Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet)(this)).EndGetGroupMessages(result);
            return retVal.@string;
        }
        
        private System.IAsyncResult OnBeginGetGroupMessages(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string Token = ((string)(inValues[0]));
            string GroupID = ((string)(inValues[1]));
            string SinceDate = ((string)(inValues[2]));
            return this.BeginGetGroupMessages(Token, GroupID, SinceDate, callback, asyncState);
        }
        
        private object[] OnEndGetGroupMessages(System.IAsyncResult result) {
            string retVal = this.EndGetGroupMessages(result);
            return new object[] {
                    retVal};
        }
        
        private void OnGetGroupMessagesCompleted(object state) {
            if ((this.GetGroupMessagesCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.GetGroupMessagesCompleted(this, new GetGroupMessagesCompletedEventArgs1(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetGroupMessagesAsync(string Token, string GroupID, string SinceDate) {
            this.GetGroupMessagesAsync(Token, GroupID, SinceDate, null);
        }
        
        public void GetGroupMessagesAsync(string Token, string GroupID, string SinceDate, object userState) {
            if ((this.onBeginGetGroupMessagesDelegate == null)) {
                this.onBeginGetGroupMessagesDelegate = new BeginOperationDelegate(this.OnBeginGetGroupMessages);
            }
            if ((this.onEndGetGroupMessagesDelegate == null)) {
                this.onEndGetGroupMessagesDelegate = new EndOperationDelegate(this.OnEndGetGroupMessages);
            }
            if ((this.onGetGroupMessagesCompletedDelegate == null)) {
                this.onGetGroupMessagesCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetGroupMessagesCompleted);
            }
            base.InvokeAsync(this.onBeginGetGroupMessagesDelegate, new object[] {
                        Token,
                        GroupID,
                        SinceDate}, this.onEndGetGroupMessagesDelegate, this.onGetGroupMessagesCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet.BeginGetUserMessages(GetUserMessagesRequest1 request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetUserMessages(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private System.IAsyncResult BeginGetUserMessages(string Token, string SinceDate, System.AsyncCallback callback, object asyncState) {
            Miberio.SPServiceClassHttpGet.GetUserMessagesRequest1 inValue = new Miberio.SPServiceClassHttpGet.GetUserMessagesRequest1();
            inValue.Token = Token;
            inValue.SinceDate = SinceDate;
            return ((Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet)(this)).BeginGetUserMessages(inValue, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Miberio.SPServiceClassHttpGet.GetUserMessagesResponse1 Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet.EndGetUserMessages(System.IAsyncResult result) {
            return base.Channel.EndGetUserMessages(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private string EndGetUserMessages(System.IAsyncResult result) {
            Miberio.SPServiceClassHttpGet.GetUserMessagesResponse1 retVal = ((Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet)(this)).EndGetUserMessages(result);
            return retVal.@string;
        }
        
        private System.IAsyncResult OnBeginGetUserMessages(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string Token = ((string)(inValues[0]));
            string SinceDate = ((string)(inValues[1]));
            return this.BeginGetUserMessages(Token, SinceDate, callback, asyncState);
        }
        
        private object[] OnEndGetUserMessages(System.IAsyncResult result) {
            string retVal = this.EndGetUserMessages(result);
            return new object[] {
                    retVal};
        }
        
        private void OnGetUserMessagesCompleted(object state) {
            if ((this.GetUserMessagesCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.GetUserMessagesCompleted(this, new GetUserMessagesCompletedEventArgs1(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetUserMessagesAsync(string Token, string SinceDate) {
            this.GetUserMessagesAsync(Token, SinceDate, null);
        }
        
        public void GetUserMessagesAsync(string Token, string SinceDate, object userState) {
            if ((this.onBeginGetUserMessagesDelegate == null)) {
                this.onBeginGetUserMessagesDelegate = new BeginOperationDelegate(this.OnBeginGetUserMessages);
            }
            if ((this.onEndGetUserMessagesDelegate == null)) {
                this.onEndGetUserMessagesDelegate = new EndOperationDelegate(this.OnEndGetUserMessages);
            }
            if ((this.onGetUserMessagesCompletedDelegate == null)) {
                this.onGetUserMessagesCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetUserMessagesCompleted);
            }
            base.InvokeAsync(this.onBeginGetUserMessagesDelegate, new object[] {
                        Token,
                        SinceDate}, this.onEndGetUserMessagesDelegate, this.onGetUserMessagesCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet.BeginGetMessageComments(GetMessageCommentsRequest1 request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetMessageComments(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private System.IAsyncResult BeginGetMessageComments(string Token, string MessageID, string SinceDate, System.AsyncCallback callback, object asyncState) {
            Miberio.SPServiceClassHttpGet.GetMessageCommentsRequest1 inValue = new Miberio.SPServiceClassHttpGet.GetMessageCommentsRequest1();
            inValue.Token = Token;
            inValue.MessageID = MessageID;
            inValue.SinceDate = SinceDate;
            return ((Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet)(this)).BeginGetMessageComments(inValue, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Miberio.SPServiceClassHttpGet.GetMessageCommentsResponse1 Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet.EndGetMessageComments(System.IAsyncResult result) {
            return base.Channel.EndGetMessageComments(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private string EndGetMessageComments(System.IAsyncResult result) {
            Miberio.SPServiceClassHttpGet.GetMessageCommentsResponse1 retVal = ((Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet)(this)).EndGetMessageComments(result);
            return retVal.@string;
        }
        
        private System.IAsyncResult OnBeginGetMessageComments(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string Token = ((string)(inValues[0]));
            string MessageID = ((string)(inValues[1]));
            string SinceDate = ((string)(inValues[2]));
            return this.BeginGetMessageComments(Token, MessageID, SinceDate, callback, asyncState);
        }
        
        private object[] OnEndGetMessageComments(System.IAsyncResult result) {
            string retVal = this.EndGetMessageComments(result);
            return new object[] {
                    retVal};
        }
        
        private void OnGetMessageCommentsCompleted(object state) {
            if ((this.GetMessageCommentsCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.GetMessageCommentsCompleted(this, new GetMessageCommentsCompletedEventArgs1(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetMessageCommentsAsync(string Token, string MessageID, string SinceDate) {
            this.GetMessageCommentsAsync(Token, MessageID, SinceDate, null);
        }
        
        public void GetMessageCommentsAsync(string Token, string MessageID, string SinceDate, object userState) {
            if ((this.onBeginGetMessageCommentsDelegate == null)) {
                this.onBeginGetMessageCommentsDelegate = new BeginOperationDelegate(this.OnBeginGetMessageComments);
            }
            if ((this.onEndGetMessageCommentsDelegate == null)) {
                this.onEndGetMessageCommentsDelegate = new EndOperationDelegate(this.OnEndGetMessageComments);
            }
            if ((this.onGetMessageCommentsCompletedDelegate == null)) {
                this.onGetMessageCommentsCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetMessageCommentsCompleted);
            }
            base.InvokeAsync(this.onBeginGetMessageCommentsDelegate, new object[] {
                        Token,
                        MessageID,
                        SinceDate}, this.onEndGetMessageCommentsDelegate, this.onGetMessageCommentsCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet.BeginMessageSubmit(MessageSubmitRequest1 request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginMessageSubmit(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private System.IAsyncResult BeginMessageSubmit(string Token, string GroupID, string MessageText, string ImageBASE64, string ParentID, System.AsyncCallback callback, object asyncState) {
            Miberio.SPServiceClassHttpGet.MessageSubmitRequest1 inValue = new Miberio.SPServiceClassHttpGet.MessageSubmitRequest1();
            inValue.Token = Token;
            inValue.GroupID = GroupID;
            inValue.MessageText = MessageText;
            inValue.ImageBASE64 = ImageBASE64;
            inValue.ParentID = ParentID;
            return ((Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet)(this)).BeginMessageSubmit(inValue, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Miberio.SPServiceClassHttpGet.MessageSubmitResponse1 Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet.EndMessageSubmit(System.IAsyncResult result) {
            return base.Channel.EndMessageSubmit(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private string EndMessageSubmit(System.IAsyncResult result) {
            Miberio.SPServiceClassHttpGet.MessageSubmitResponse1 retVal = ((Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet)(this)).EndMessageSubmit(result);
            return retVal.@string;
        }
        
        private System.IAsyncResult OnBeginMessageSubmit(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string Token = ((string)(inValues[0]));
            string GroupID = ((string)(inValues[1]));
            string MessageText = ((string)(inValues[2]));
            string ImageBASE64 = ((string)(inValues[3]));
            string ParentID = ((string)(inValues[4]));
            return this.BeginMessageSubmit(Token, GroupID, MessageText, ImageBASE64, ParentID, callback, asyncState);
        }
        
        private object[] OnEndMessageSubmit(System.IAsyncResult result) {
            string retVal = this.EndMessageSubmit(result);
            return new object[] {
                    retVal};
        }
        
        private void OnMessageSubmitCompleted(object state) {
            if ((this.MessageSubmitCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.MessageSubmitCompleted(this, new MessageSubmitCompletedEventArgs1(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void MessageSubmitAsync(string Token, string GroupID, string MessageText, string ImageBASE64, string ParentID) {
            this.MessageSubmitAsync(Token, GroupID, MessageText, ImageBASE64, ParentID, null);
        }
        
        public void MessageSubmitAsync(string Token, string GroupID, string MessageText, string ImageBASE64, string ParentID, object userState) {
            if ((this.onBeginMessageSubmitDelegate == null)) {
                this.onBeginMessageSubmitDelegate = new BeginOperationDelegate(this.OnBeginMessageSubmit);
            }
            if ((this.onEndMessageSubmitDelegate == null)) {
                this.onEndMessageSubmitDelegate = new EndOperationDelegate(this.OnEndMessageSubmit);
            }
            if ((this.onMessageSubmitCompletedDelegate == null)) {
                this.onMessageSubmitCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnMessageSubmitCompleted);
            }
            base.InvokeAsync(this.onBeginMessageSubmitDelegate, new object[] {
                        Token,
                        GroupID,
                        MessageText,
                        ImageBASE64,
                        ParentID}, this.onEndMessageSubmitDelegate, this.onMessageSubmitCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet.BeginGetPublishedAdventures(GetPublishedAdventuresRequest1 request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetPublishedAdventures(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private System.IAsyncResult BeginGetPublishedAdventures(string Token, System.AsyncCallback callback, object asyncState) {
            Miberio.SPServiceClassHttpGet.GetPublishedAdventuresRequest1 inValue = new Miberio.SPServiceClassHttpGet.GetPublishedAdventuresRequest1();
            inValue.Token = Token;
            return ((Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet)(this)).BeginGetPublishedAdventures(inValue, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Miberio.SPServiceClassHttpGet.GetPublishedAdventuresResponse1 Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet.EndGetPublishedAdventures(System.IAsyncResult result) {
            return base.Channel.EndGetPublishedAdventures(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private string EndGetPublishedAdventures(System.IAsyncResult result) {
            Miberio.SPServiceClassHttpGet.GetPublishedAdventuresResponse1 retVal = ((Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet)(this)).EndGetPublishedAdventures(result);
            return retVal.@string;
        }
        
        private System.IAsyncResult OnBeginGetPublishedAdventures(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string Token = ((string)(inValues[0]));
            return this.BeginGetPublishedAdventures(Token, callback, asyncState);
        }
        
        private object[] OnEndGetPublishedAdventures(System.IAsyncResult result) {
            string retVal = this.EndGetPublishedAdventures(result);
            return new object[] {
                    retVal};
        }
        
        private void OnGetPublishedAdventuresCompleted(object state) {
            if ((this.GetPublishedAdventuresCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.GetPublishedAdventuresCompleted(this, new GetPublishedAdventuresCompletedEventArgs1(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetPublishedAdventuresAsync(string Token) {
            this.GetPublishedAdventuresAsync(Token, null);
        }
        
        public void GetPublishedAdventuresAsync(string Token, object userState) {
            if ((this.onBeginGetPublishedAdventuresDelegate == null)) {
                this.onBeginGetPublishedAdventuresDelegate = new BeginOperationDelegate(this.OnBeginGetPublishedAdventures);
            }
            if ((this.onEndGetPublishedAdventuresDelegate == null)) {
                this.onEndGetPublishedAdventuresDelegate = new EndOperationDelegate(this.OnEndGetPublishedAdventures);
            }
            if ((this.onGetPublishedAdventuresCompletedDelegate == null)) {
                this.onGetPublishedAdventuresCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetPublishedAdventuresCompleted);
            }
            base.InvokeAsync(this.onBeginGetPublishedAdventuresDelegate, new object[] {
                        Token}, this.onEndGetPublishedAdventuresDelegate, this.onGetPublishedAdventuresCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet.BeginGetAdventureRoute(GetAdventureRouteRequest1 request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetAdventureRoute(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private System.IAsyncResult BeginGetAdventureRoute(string Token, string AdventureID, System.AsyncCallback callback, object asyncState) {
            Miberio.SPServiceClassHttpGet.GetAdventureRouteRequest1 inValue = new Miberio.SPServiceClassHttpGet.GetAdventureRouteRequest1();
            inValue.Token = Token;
            inValue.AdventureID = AdventureID;
            return ((Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet)(this)).BeginGetAdventureRoute(inValue, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Miberio.SPServiceClassHttpGet.GetAdventureRouteResponse1 Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet.EndGetAdventureRoute(System.IAsyncResult result) {
            return base.Channel.EndGetAdventureRoute(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private string EndGetAdventureRoute(System.IAsyncResult result) {
            Miberio.SPServiceClassHttpGet.GetAdventureRouteResponse1 retVal = ((Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet)(this)).EndGetAdventureRoute(result);
            return retVal.@string;
        }
        
        private System.IAsyncResult OnBeginGetAdventureRoute(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string Token = ((string)(inValues[0]));
            string AdventureID = ((string)(inValues[1]));
            return this.BeginGetAdventureRoute(Token, AdventureID, callback, asyncState);
        }
        
        private object[] OnEndGetAdventureRoute(System.IAsyncResult result) {
            string retVal = this.EndGetAdventureRoute(result);
            return new object[] {
                    retVal};
        }
        
        private void OnGetAdventureRouteCompleted(object state) {
            if ((this.GetAdventureRouteCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.GetAdventureRouteCompleted(this, new GetAdventureRouteCompletedEventArgs1(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetAdventureRouteAsync(string Token, string AdventureID) {
            this.GetAdventureRouteAsync(Token, AdventureID, null);
        }
        
        public void GetAdventureRouteAsync(string Token, string AdventureID, object userState) {
            if ((this.onBeginGetAdventureRouteDelegate == null)) {
                this.onBeginGetAdventureRouteDelegate = new BeginOperationDelegate(this.OnBeginGetAdventureRoute);
            }
            if ((this.onEndGetAdventureRouteDelegate == null)) {
                this.onEndGetAdventureRouteDelegate = new EndOperationDelegate(this.OnEndGetAdventureRoute);
            }
            if ((this.onGetAdventureRouteCompletedDelegate == null)) {
                this.onGetAdventureRouteCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetAdventureRouteCompleted);
            }
            base.InvokeAsync(this.onBeginGetAdventureRouteDelegate, new object[] {
                        Token,
                        AdventureID}, this.onEndGetAdventureRouteDelegate, this.onGetAdventureRouteCompletedDelegate, userState);
        }
        
        private System.IAsyncResult OnBeginOpen(object[] inValues, System.AsyncCallback callback, object asyncState) {
            return ((System.ServiceModel.ICommunicationObject)(this)).BeginOpen(callback, asyncState);
        }
        
        private object[] OnEndOpen(System.IAsyncResult result) {
            ((System.ServiceModel.ICommunicationObject)(this)).EndOpen(result);
            return null;
        }
        
        private void OnOpenCompleted(object state) {
            if ((this.OpenCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.OpenCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void OpenAsync() {
            this.OpenAsync(null);
        }
        
        public void OpenAsync(object userState) {
            if ((this.onBeginOpenDelegate == null)) {
                this.onBeginOpenDelegate = new BeginOperationDelegate(this.OnBeginOpen);
            }
            if ((this.onEndOpenDelegate == null)) {
                this.onEndOpenDelegate = new EndOperationDelegate(this.OnEndOpen);
            }
            if ((this.onOpenCompletedDelegate == null)) {
                this.onOpenCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnOpenCompleted);
            }
            base.InvokeAsync(this.onBeginOpenDelegate, null, this.onEndOpenDelegate, this.onOpenCompletedDelegate, userState);
        }
        
        private System.IAsyncResult OnBeginClose(object[] inValues, System.AsyncCallback callback, object asyncState) {
            return ((System.ServiceModel.ICommunicationObject)(this)).BeginClose(callback, asyncState);
        }
        
        private object[] OnEndClose(System.IAsyncResult result) {
            ((System.ServiceModel.ICommunicationObject)(this)).EndClose(result);
            return null;
        }
        
        private void OnCloseCompleted(object state) {
            if ((this.CloseCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.CloseCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void CloseAsync() {
            this.CloseAsync(null);
        }
        
        public void CloseAsync(object userState) {
            if ((this.onBeginCloseDelegate == null)) {
                this.onBeginCloseDelegate = new BeginOperationDelegate(this.OnBeginClose);
            }
            if ((this.onEndCloseDelegate == null)) {
                this.onEndCloseDelegate = new EndOperationDelegate(this.OnEndClose);
            }
            if ((this.onCloseCompletedDelegate == null)) {
                this.onCloseCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnCloseCompleted);
            }
            base.InvokeAsync(this.onBeginCloseDelegate, null, this.onEndCloseDelegate, this.onCloseCompletedDelegate, userState);
        }
        
        protected override Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet CreateChannel() {
            return new SPServiceClassHttpGetClientChannel(this);
        }
        
        private class SPServiceClassHttpGetClientChannel : ChannelBase<Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet>, Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet {
            
            public SPServiceClassHttpGetClientChannel(System.ServiceModel.ClientBase<Miberio.SPServiceClassHttpGet.SPServiceClassHttpGet> client) : 
                    base(client) {
            }
            
            public System.IAsyncResult BeginUpdateUser3(UpdateUser3Request1 request, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = request;
                System.IAsyncResult _result = this.BeginInvoke("UpdateUser3", _args, callback, asyncState);
                return _result;
            }
            
            public UpdateUser3Response1 EndUpdateUser3(System.IAsyncResult result) {
                object[] _args = new object[0];
                UpdateUser3Response1 _result = ((UpdateUser3Response1)(this.EndInvoke("UpdateUser3", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginGetUserDetails3(GetUserDetails3Request1 request, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = request;
                System.IAsyncResult _result = this.BeginInvoke("GetUserDetails3", _args, callback, asyncState);
                return _result;
            }
            
            public GetUserDetails3Response1 EndGetUserDetails3(System.IAsyncResult result) {
                object[] _args = new object[0];
                GetUserDetails3Response1 _result = ((GetUserDetails3Response1)(this.EndInvoke("GetUserDetails3", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginRegisterUser(RegisterUserRequest1 request, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = request;
                System.IAsyncResult _result = this.BeginInvoke("RegisterUser", _args, callback, asyncState);
                return _result;
            }
            
            public RegisterUserResponse1 EndRegisterUser(System.IAsyncResult result) {
                object[] _args = new object[0];
                RegisterUserResponse1 _result = ((RegisterUserResponse1)(this.EndInvoke("RegisterUser", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginUserEmailExists(UserEmailExistsRequest1 request, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = request;
                System.IAsyncResult _result = this.BeginInvoke("UserEmailExists", _args, callback, asyncState);
                return _result;
            }
            
            public UserEmailExistsResponse1 EndUserEmailExists(System.IAsyncResult result) {
                object[] _args = new object[0];
                UserEmailExistsResponse1 _result = ((UserEmailExistsResponse1)(this.EndInvoke("UserEmailExists", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginValidateId(ValidateIdRequest1 request, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = request;
                System.IAsyncResult _result = this.BeginInvoke("ValidateId", _args, callback, asyncState);
                return _result;
            }
            
            public ValidateIdResponse1 EndValidateId(System.IAsyncResult result) {
                object[] _args = new object[0];
                ValidateIdResponse1 _result = ((ValidateIdResponse1)(this.EndInvoke("ValidateId", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginValidateUser(ValidateUserRequest1 request, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = request;
                System.IAsyncResult _result = this.BeginInvoke("ValidateUser", _args, callback, asyncState);
                return _result;
            }
            
            public ValidateUserResponse1 EndValidateUser(System.IAsyncResult result) {
                object[] _args = new object[0];
                ValidateUserResponse1 _result = ((ValidateUserResponse1)(this.EndInvoke("ValidateUser", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginUpdateDiary(UpdateDiaryRequest1 request, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = request;
                System.IAsyncResult _result = this.BeginInvoke("UpdateDiary", _args, callback, asyncState);
                return _result;
            }
            
            public UpdateDiaryResponse1 EndUpdateDiary(System.IAsyncResult result) {
                object[] _args = new object[0];
                UpdateDiaryResponse1 _result = ((UpdateDiaryResponse1)(this.EndInvoke("UpdateDiary", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginGetFoodDiaryDataDaily(GetFoodDiaryDataDailyRequest1 request, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = request;
                System.IAsyncResult _result = this.BeginInvoke("GetFoodDiaryDataDaily", _args, callback, asyncState);
                return _result;
            }
            
            public GetFoodDiaryDataDailyResponse1 EndGetFoodDiaryDataDaily(System.IAsyncResult result) {
                object[] _args = new object[0];
                GetFoodDiaryDataDailyResponse1 _result = ((GetFoodDiaryDataDailyResponse1)(this.EndInvoke("GetFoodDiaryDataDaily", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginUploadData(UploadDataRequest1 request, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = request;
                System.IAsyncResult _result = this.BeginInvoke("UploadData", _args, callback, asyncState);
                return _result;
            }
            
            public UploadDataResponse1 EndUploadData(System.IAsyncResult result) {
                object[] _args = new object[0];
                UploadDataResponse1 _result = ((UploadDataResponse1)(this.EndInvoke("UploadData", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginInviteUserToGroup(InviteUserToGroupRequest1 request, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = request;
                System.IAsyncResult _result = this.BeginInvoke("InviteUserToGroup", _args, callback, asyncState);
                return _result;
            }
            
            public InviteUserToGroupResponse1 EndInviteUserToGroup(System.IAsyncResult result) {
                object[] _args = new object[0];
                InviteUserToGroupResponse1 _result = ((InviteUserToGroupResponse1)(this.EndInvoke("InviteUserToGroup", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginJoinGroup(JoinGroupRequest1 request, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = request;
                System.IAsyncResult _result = this.BeginInvoke("JoinGroup", _args, callback, asyncState);
                return _result;
            }
            
            public JoinGroupResponse1 EndJoinGroup(System.IAsyncResult result) {
                object[] _args = new object[0];
                JoinGroupResponse1 _result = ((JoinGroupResponse1)(this.EndInvoke("JoinGroup", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginGetGroups(GetGroupsRequest1 request, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = request;
                System.IAsyncResult _result = this.BeginInvoke("GetGroups", _args, callback, asyncState);
                return _result;
            }
            
            public GetGroupsResponse1 EndGetGroups(System.IAsyncResult result) {
                object[] _args = new object[0];
                GetGroupsResponse1 _result = ((GetGroupsResponse1)(this.EndInvoke("GetGroups", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginGetGroupDataSummary(GetGroupDataSummaryRequest1 request, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = request;
                System.IAsyncResult _result = this.BeginInvoke("GetGroupDataSummary", _args, callback, asyncState);
                return _result;
            }
            
            public GetGroupDataSummaryResponse1 EndGetGroupDataSummary(System.IAsyncResult result) {
                object[] _args = new object[0];
                GetGroupDataSummaryResponse1 _result = ((GetGroupDataSummaryResponse1)(this.EndInvoke("GetGroupDataSummary", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginSearchGroups(SearchGroupsRequest1 request, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = request;
                System.IAsyncResult _result = this.BeginInvoke("SearchGroups", _args, callback, asyncState);
                return _result;
            }
            
            public SearchGroupsResponse1 EndSearchGroups(System.IAsyncResult result) {
                object[] _args = new object[0];
                SearchGroupsResponse1 _result = ((SearchGroupsResponse1)(this.EndInvoke("SearchGroups", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginCreateGroup(CreateGroupRequest1 request, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = request;
                System.IAsyncResult _result = this.BeginInvoke("CreateGroup", _args, callback, asyncState);
                return _result;
            }
            
            public CreateGroupResponse1 EndCreateGroup(System.IAsyncResult result) {
                object[] _args = new object[0];
                CreateGroupResponse1 _result = ((CreateGroupResponse1)(this.EndInvoke("CreateGroup", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginLeaveGroup(LeaveGroupRequest1 request, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = request;
                System.IAsyncResult _result = this.BeginInvoke("LeaveGroup", _args, callback, asyncState);
                return _result;
            }
            
            public LeaveGroupResponse1 EndLeaveGroup(System.IAsyncResult result) {
                object[] _args = new object[0];
                LeaveGroupResponse1 _result = ((LeaveGroupResponse1)(this.EndInvoke("LeaveGroup", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginYourData(YourDataRequest1 request, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = request;
                System.IAsyncResult _result = this.BeginInvoke("YourData", _args, callback, asyncState);
                return _result;
            }
            
            public YourDataResponse1 EndYourData(System.IAsyncResult result) {
                object[] _args = new object[0];
                YourDataResponse1 _result = ((YourDataResponse1)(this.EndInvoke("YourData", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginRewardPoints(RewardPointsRequest1 request, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = request;
                System.IAsyncResult _result = this.BeginInvoke("RewardPoints", _args, callback, asyncState);
                return _result;
            }
            
            public RewardPointsResponse1 EndRewardPoints(System.IAsyncResult result) {
                object[] _args = new object[0];
                RewardPointsResponse1 _result = ((RewardPointsResponse1)(this.EndInvoke("RewardPoints", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginDonateRewards(DonateRewardsRequest1 request, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = request;
                System.IAsyncResult _result = this.BeginInvoke("DonateRewards", _args, callback, asyncState);
                return _result;
            }
            
            public DonateRewardsResponse1 EndDonateRewards(System.IAsyncResult result) {
                object[] _args = new object[0];
                DonateRewardsResponse1 _result = ((DonateRewardsResponse1)(this.EndInvoke("DonateRewards", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginGetGroupMessages(GetGroupMessagesRequest1 request, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = request;
                System.IAsyncResult _result = this.BeginInvoke("GetGroupMessages", _args, callback, asyncState);
                return _result;
            }
            
            public GetGroupMessagesResponse1 EndGetGroupMessages(System.IAsyncResult result) {
                object[] _args = new object[0];
                GetGroupMessagesResponse1 _result = ((GetGroupMessagesResponse1)(this.EndInvoke("GetGroupMessages", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginGetUserMessages(GetUserMessagesRequest1 request, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = request;
                System.IAsyncResult _result = this.BeginInvoke("GetUserMessages", _args, callback, asyncState);
                return _result;
            }
            
            public GetUserMessagesResponse1 EndGetUserMessages(System.IAsyncResult result) {
                object[] _args = new object[0];
                GetUserMessagesResponse1 _result = ((GetUserMessagesResponse1)(this.EndInvoke("GetUserMessages", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginGetMessageComments(GetMessageCommentsRequest1 request, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = request;
                System.IAsyncResult _result = this.BeginInvoke("GetMessageComments", _args, callback, asyncState);
                return _result;
            }
            
            public GetMessageCommentsResponse1 EndGetMessageComments(System.IAsyncResult result) {
                object[] _args = new object[0];
                GetMessageCommentsResponse1 _result = ((GetMessageCommentsResponse1)(this.EndInvoke("GetMessageComments", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginMessageSubmit(MessageSubmitRequest1 request, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = request;
                System.IAsyncResult _result = this.BeginInvoke("MessageSubmit", _args, callback, asyncState);
                return _result;
            }
            
            public MessageSubmitResponse1 EndMessageSubmit(System.IAsyncResult result) {
                object[] _args = new object[0];
                MessageSubmitResponse1 _result = ((MessageSubmitResponse1)(this.EndInvoke("MessageSubmit", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginGetPublishedAdventures(GetPublishedAdventuresRequest1 request, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = request;
                System.IAsyncResult _result = this.BeginInvoke("GetPublishedAdventures", _args, callback, asyncState);
                return _result;
            }
            
            public GetPublishedAdventuresResponse1 EndGetPublishedAdventures(System.IAsyncResult result) {
                object[] _args = new object[0];
                GetPublishedAdventuresResponse1 _result = ((GetPublishedAdventuresResponse1)(this.EndInvoke("GetPublishedAdventures", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginGetAdventureRoute(GetAdventureRouteRequest1 request, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = request;
                System.IAsyncResult _result = this.BeginInvoke("GetAdventureRoute", _args, callback, asyncState);
                return _result;
            }
            
            public GetAdventureRouteResponse1 EndGetAdventureRoute(System.IAsyncResult result) {
                object[] _args = new object[0];
                GetAdventureRouteResponse1 _result = ((GetAdventureRouteResponse1)(this.EndInvoke("GetAdventureRoute", _args, result)));
                return _result;
            }
        }
    }
}

#pragma warning restore 1591

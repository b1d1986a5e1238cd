using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Net;
using System.ServiceModel;
using Newtonsoft.Json;

namespace Termbreakdown_android
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class SPServiceClassSoapClient : System.ServiceModel.ClientBase<SPServiceClassSoap>, SPServiceClassSoap
    {

        private System.ServiceModel.ClientBase<SPServiceClassSoap>.BeginOperationDelegate onBeginUpdateUser3Delegate;

        private System.ServiceModel.ClientBase<SPServiceClassSoap>.EndOperationDelegate onEndUpdateUser3Delegate;

        private System.Threading.SendOrPostCallback onUpdateUser3CompletedDelegate;

        private System.ServiceModel.ClientBase<SPServiceClassSoap>.BeginOperationDelegate onBeginGetUserDetails3Delegate;

        private System.ServiceModel.ClientBase<SPServiceClassSoap>.EndOperationDelegate onEndGetUserDetails3Delegate;

        private System.Threading.SendOrPostCallback onGetUserDetails3CompletedDelegate;

        private System.ServiceModel.ClientBase<SPServiceClassSoap>.BeginOperationDelegate onBeginRegisterUserDelegate;

        private System.ServiceModel.ClientBase<SPServiceClassSoap>.EndOperationDelegate onEndRegisterUserDelegate;

        private System.Threading.SendOrPostCallback onRegisterUserCompletedDelegate;

        private System.ServiceModel.ClientBase<SPServiceClassSoap>.BeginOperationDelegate onBeginUserEmailExistsDelegate;

        private System.ServiceModel.ClientBase<SPServiceClassSoap>.EndOperationDelegate onEndUserEmailExistsDelegate;

        private System.Threading.SendOrPostCallback onUserEmailExistsCompletedDelegate;

        private System.ServiceModel.ClientBase<SPServiceClassSoap>.BeginOperationDelegate onBeginValidateIdDelegate;

        private System.ServiceModel.ClientBase<SPServiceClassSoap>.EndOperationDelegate onEndValidateIdDelegate;

        private System.Threading.SendOrPostCallback onValidateIdCompletedDelegate;

        private System.ServiceModel.ClientBase<SPServiceClassSoap>.BeginOperationDelegate onBeginValidateUserDelegate;

        private System.ServiceModel.ClientBase<SPServiceClassSoap>.EndOperationDelegate onEndValidateUserDelegate;

        private System.Threading.SendOrPostCallback onValidateUserCompletedDelegate;

        private System.ServiceModel.ClientBase<SPServiceClassSoap>.BeginOperationDelegate onBeginUpdateDiaryDelegate;

        private System.ServiceModel.ClientBase<SPServiceClassSoap>.EndOperationDelegate onEndUpdateDiaryDelegate;

        private System.Threading.SendOrPostCallback onUpdateDiaryCompletedDelegate;

        private System.ServiceModel.ClientBase<SPServiceClassSoap>.BeginOperationDelegate onBeginGetFoodDiaryDataDailyDelegate;

        private System.ServiceModel.ClientBase<SPServiceClassSoap>.EndOperationDelegate onEndGetFoodDiaryDataDailyDelegate;

        private System.Threading.SendOrPostCallback onGetFoodDiaryDataDailyCompletedDelegate;

        private System.ServiceModel.ClientBase<SPServiceClassSoap>.BeginOperationDelegate onBeginUploadDataDelegate;

        private System.ServiceModel.ClientBase<SPServiceClassSoap>.EndOperationDelegate onEndUploadDataDelegate;

        private System.Threading.SendOrPostCallback onUploadDataCompletedDelegate;

        private System.ServiceModel.ClientBase<SPServiceClassSoap>.BeginOperationDelegate onBeginInviteUserToGroupDelegate;

        private System.ServiceModel.ClientBase<SPServiceClassSoap>.EndOperationDelegate onEndInviteUserToGroupDelegate;

        private System.Threading.SendOrPostCallback onInviteUserToGroupCompletedDelegate;

        private System.ServiceModel.ClientBase<SPServiceClassSoap>.BeginOperationDelegate onBeginJoinGroupDelegate;

        private System.ServiceModel.ClientBase<SPServiceClassSoap>.EndOperationDelegate onEndJoinGroupDelegate;

        private System.Threading.SendOrPostCallback onJoinGroupCompletedDelegate;

        private System.ServiceModel.ClientBase<SPServiceClassSoap>.BeginOperationDelegate onBeginGetGroupsDelegate;

        private System.ServiceModel.ClientBase<SPServiceClassSoap>.EndOperationDelegate onEndGetGroupsDelegate;

        private System.Threading.SendOrPostCallback onGetGroupsCompletedDelegate;

        private System.ServiceModel.ClientBase<SPServiceClassSoap>.BeginOperationDelegate onBeginGetGroupDataSummaryDelegate;

        private System.ServiceModel.ClientBase<SPServiceClassSoap>.EndOperationDelegate onEndGetGroupDataSummaryDelegate;

        private System.Threading.SendOrPostCallback onGetGroupDataSummaryCompletedDelegate;

        private System.ServiceModel.ClientBase<SPServiceClassSoap>.BeginOperationDelegate onBeginSearchGroupsDelegate;

        private System.ServiceModel.ClientBase<SPServiceClassSoap>.EndOperationDelegate onEndSearchGroupsDelegate;

        private System.Threading.SendOrPostCallback onSearchGroupsCompletedDelegate;

        private System.ServiceModel.ClientBase<SPServiceClassSoap>.BeginOperationDelegate onBeginCreateGroupDelegate;

        private System.ServiceModel.ClientBase<SPServiceClassSoap>.EndOperationDelegate onEndCreateGroupDelegate;

        private System.Threading.SendOrPostCallback onCreateGroupCompletedDelegate;

        private System.ServiceModel.ClientBase<SPServiceClassSoap>.BeginOperationDelegate onBeginLeaveGroupDelegate;

        private System.ServiceModel.ClientBase<SPServiceClassSoap>.EndOperationDelegate onEndLeaveGroupDelegate;

        private System.Threading.SendOrPostCallback onLeaveGroupCompletedDelegate;

        private System.ServiceModel.ClientBase<SPServiceClassSoap>.BeginOperationDelegate onBeginYourDataDelegate;

        private System.ServiceModel.ClientBase<SPServiceClassSoap>.EndOperationDelegate onEndYourDataDelegate;

        private System.Threading.SendOrPostCallback onYourDataCompletedDelegate;

        private System.ServiceModel.ClientBase<SPServiceClassSoap>.BeginOperationDelegate onBeginRewardPointsDelegate;

        private System.ServiceModel.ClientBase<SPServiceClassSoap>.EndOperationDelegate onEndRewardPointsDelegate;

        private System.Threading.SendOrPostCallback onRewardPointsCompletedDelegate;

        private System.ServiceModel.ClientBase<SPServiceClassSoap>.BeginOperationDelegate onBeginDonateRewardsDelegate;

        private System.ServiceModel.ClientBase<SPServiceClassSoap>.EndOperationDelegate onEndDonateRewardsDelegate;

        private System.Threading.SendOrPostCallback onDonateRewardsCompletedDelegate;

        private System.ServiceModel.ClientBase<SPServiceClassSoap>.BeginOperationDelegate onBeginGetGroupMessagesDelegate;

        private System.ServiceModel.ClientBase<SPServiceClassSoap>.EndOperationDelegate onEndGetGroupMessagesDelegate;

        private System.Threading.SendOrPostCallback onGetGroupMessagesCompletedDelegate;

        private System.ServiceModel.ClientBase<SPServiceClassSoap>.BeginOperationDelegate onBeginGetUserMessagesDelegate;

        private System.ServiceModel.ClientBase<SPServiceClassSoap>.EndOperationDelegate onEndGetUserMessagesDelegate;

        private System.Threading.SendOrPostCallback onGetUserMessagesCompletedDelegate;

        private System.ServiceModel.ClientBase<SPServiceClassSoap>.BeginOperationDelegate onBeginGetMessageCommentsDelegate;

        private System.ServiceModel.ClientBase<SPServiceClassSoap>.EndOperationDelegate onEndGetMessageCommentsDelegate;

        private System.Threading.SendOrPostCallback onGetMessageCommentsCompletedDelegate;

        private System.ServiceModel.ClientBase<SPServiceClassSoap>.BeginOperationDelegate onBeginMessageSubmitDelegate;

        private System.ServiceModel.ClientBase<SPServiceClassSoap>.EndOperationDelegate onEndMessageSubmitDelegate;

        private System.Threading.SendOrPostCallback onMessageSubmitCompletedDelegate;

        private System.ServiceModel.ClientBase<SPServiceClassSoap>.BeginOperationDelegate onBeginGetPublishedAdventuresDelegate;

        private System.ServiceModel.ClientBase<SPServiceClassSoap>.EndOperationDelegate onEndGetPublishedAdventuresDelegate;

        private System.Threading.SendOrPostCallback onGetPublishedAdventuresCompletedDelegate;

        private System.ServiceModel.ClientBase<SPServiceClassSoap>.BeginOperationDelegate onBeginGetAdventureRouteDelegate;

        private System.ServiceModel.ClientBase<SPServiceClassSoap>.EndOperationDelegate onEndGetAdventureRouteDelegate;

        private System.Threading.SendOrPostCallback onGetAdventureRouteCompletedDelegate;

        private System.ServiceModel.ClientBase<SPServiceClassSoap>.BeginOperationDelegate onBeginOpenDelegate;

        private System.ServiceModel.ClientBase<SPServiceClassSoap>.EndOperationDelegate onEndOpenDelegate;

        private System.Threading.SendOrPostCallback onOpenCompletedDelegate;

        private System.ServiceModel.ClientBase<SPServiceClassSoap>.BeginOperationDelegate onBeginCloseDelegate;

        private System.ServiceModel.ClientBase<SPServiceClassSoap>.EndOperationDelegate onEndCloseDelegate;

        private System.Threading.SendOrPostCallback onCloseCompletedDelegate;

        public SPServiceClassSoapClient()
        {
        }

        public SPServiceClassSoapClient(string endpointConfigurationName) : 
                base(endpointConfigurationName)
        {
        }

        public SPServiceClassSoapClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress)
        {
        }

        public SPServiceClassSoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress)
        {
        }

        public SPServiceClassSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress)
        {
        }

        public System.Net.CookieContainer CookieContainer
        {
            get
            {
                System.ServiceModel.Channels.IHttpCookieContainerManager httpCookieContainerManager = this.InnerChannel.GetProperty<System.ServiceModel.Channels.IHttpCookieContainerManager>();
                if ((httpCookieContainerManager != null))
                {
                    return httpCookieContainerManager.CookieContainer;
                }
                return null;
            }
            set
            {
                System.ServiceModel.Channels.IHttpCookieContainerManager httpCookieContainerManager = this.InnerChannel.GetProperty<System.ServiceModel.Channels.IHttpCookieContainerManager>();
                if ((httpCookieContainerManager != null))
                {
                    httpCookieContainerManager.CookieContainer = value;
                }
                else
                {
                    throw new System.InvalidOperationException("Unable to set the CookieContainer. Please make sure the binding contains an HttpCookieContainerBindingElement.");
                }
            }
        }

        public event System.EventHandler<UpdateUser3CompletedEventArgs> UpdateUser3Completed;

        public event System.EventHandler<GetUserDetails3CompletedEventArgs> GetUserDetails3Completed;

        public event System.EventHandler<RegisterUserCompletedEventArgs> RegisterUserCompleted;

        public event System.EventHandler<UserEmailExistsCompletedEventArgs> UserEmailExistsCompleted;

        public event System.EventHandler<ValidateIdCompletedEventArgs> ValidateIdCompleted;

        public event System.EventHandler<ValidateUserCompletedEventArgs> ValidateUserCompleted;

        public event System.EventHandler<UpdateDiaryCompletedEventArgs> UpdateDiaryCompleted;

        public event System.EventHandler<GetFoodDiaryDataDailyCompletedEventArgs> GetFoodDiaryDataDailyCompleted;

        public event System.EventHandler<UploadDataCompletedEventArgs> UploadDataCompleted;

        public event System.EventHandler<InviteUserToGroupCompletedEventArgs> InviteUserToGroupCompleted;

        public event System.EventHandler<JoinGroupCompletedEventArgs> JoinGroupCompleted;

        public event System.EventHandler<GetGroupsCompletedEventArgs> GetGroupsCompleted;

        public event System.EventHandler<GetGroupDataSummaryCompletedEventArgs> GetGroupDataSummaryCompleted;

        public event System.EventHandler<SearchGroupsCompletedEventArgs> SearchGroupsCompleted;

        public event System.EventHandler<CreateGroupCompletedEventArgs> CreateGroupCompleted;

        public event System.EventHandler<LeaveGroupCompletedEventArgs> LeaveGroupCompleted;

        public event System.EventHandler<YourDataCompletedEventArgs> YourDataCompleted;

        public event System.EventHandler<RewardPointsCompletedEventArgs> RewardPointsCompleted;

        public event System.EventHandler<DonateRewardsCompletedEventArgs> DonateRewardsCompleted;

        public event System.EventHandler<GetGroupMessagesCompletedEventArgs> GetGroupMessagesCompleted;

        public event System.EventHandler<GetUserMessagesCompletedEventArgs> GetUserMessagesCompleted;

        public event System.EventHandler<GetMessageCommentsCompletedEventArgs> GetMessageCommentsCompleted;

        public event System.EventHandler<MessageSubmitCompletedEventArgs> MessageSubmitCompleted;

        public event System.EventHandler<GetPublishedAdventuresCompletedEventArgs> GetPublishedAdventuresCompleted;

        public event System.EventHandler<GetAdventureRouteCompletedEventArgs> GetAdventureRouteCompleted;

        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> OpenCompleted;

        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> CloseCompleted;
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult SPServiceClassSoap.BeginUpdateUser3(UpdateUser3Request request, System.AsyncCallback callback, object asyncState)
        {
            return base.Channel.BeginUpdateUser3(request, callback, asyncState);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private System.IAsyncResult BeginUpdateUser3(string Token, string Nickname, System.DateTime MemberDOB, string MemberSex, int Stride, int Height, double Weight, int UseImperial, string HeightUnits, string WeightUnits, int StepTarget, int WeightTarget, int PeakFlowTarget, double Fev1Target, System.AsyncCallback callback, object asyncState)
        {
            UpdateUser3Request inValue = new UpdateUser3Request();
            inValue.Body = new UpdateUser3RequestBody();
            inValue.Body.Token = Token;
            inValue.Body.Nickname = Nickname;
            inValue.Body.MemberDOB = MemberDOB;
            inValue.Body.MemberSex = MemberSex;
            inValue.Body.Stride = Stride;
            inValue.Body.Height = Height;
            inValue.Body.Weight = Weight;
            inValue.Body.UseImperial = UseImperial;
            inValue.Body.HeightUnits = HeightUnits;
            inValue.Body.WeightUnits = WeightUnits;
            inValue.Body.StepTarget = StepTarget;
            inValue.Body.WeightTarget = WeightTarget;
            inValue.Body.PeakFlowTarget = PeakFlowTarget;
            inValue.Body.Fev1Target = Fev1Target;
            return ((SPServiceClassSoap)(this)).BeginUpdateUser3(inValue, callback, asyncState);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        UpdateUser3Response SPServiceClassSoap.EndUpdateUser3(System.IAsyncResult result)
        {
            return base.Channel.EndUpdateUser3(result);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private string EndUpdateUser3(System.IAsyncResult result)
        {
            UpdateUser3Response retVal = ((SPServiceClassSoap)(this)).EndUpdateUser3(result);
            return retVal.Body.UpdateUser3Result;
        }
        private System.IAsyncResult OnBeginUpdateUser3(object[] inValues, System.AsyncCallback callback, object asyncState)
        {
            string Token = ((string)(inValues[0]));
            string Nickname = ((string)(inValues[1]));
            System.DateTime MemberDOB = ((System.DateTime)(inValues[2]));
            string MemberSex = ((string)(inValues[3]));
            int Stride = ((int)(inValues[4]));
            int Height = ((int)(inValues[5]));
            double Weight = ((double)(inValues[6]));
            int UseImperial = ((int)(inValues[7]));
            string HeightUnits = ((string)(inValues[8]));
            string WeightUnits = ((string)(inValues[9]));
            int StepTarget = ((int)(inValues[10]));
            int WeightTarget = ((int)(inValues[11]));
            int PeakFlowTarget = ((int)(inValues[12]));
            double Fev1Target = ((double)(inValues[13]));
            return BeginUpdateUser3(Token, Nickname, MemberDOB, MemberSex, Stride, Height, Weight, UseImperial, HeightUnits, WeightUnits, StepTarget, WeightTarget, PeakFlowTarget, Fev1Target, callback, asyncState);
        }
        private object[] OnEndUpdateUser3(System.IAsyncResult result)
        {
            string retVal = this.EndUpdateUser3(result);
            return new object[] {
                    retVal};
        }
        private void OnUpdateUser3Completed(object state)
        {
            if ((this.UpdateUser3Completed != null))
            {
                System.ServiceModel.ClientBase<SPServiceClassSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<SPServiceClassSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.UpdateUser3Completed(this, new UpdateUser3CompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        public void UpdateUser3Async(string Token, string Nickname, System.DateTime MemberDOB, string MemberSex, int Stride, int Height, double Weight, int UseImperial, string HeightUnits, string WeightUnits, int StepTarget, int WeightTarget, int PeakFlowTarget, double Fev1Target)
        {
            this.UpdateUser3Async(Token, Nickname, MemberDOB, MemberSex, Stride, Height, Weight, UseImperial, HeightUnits, WeightUnits, StepTarget, WeightTarget, PeakFlowTarget, Fev1Target, null);
        }
        public void UpdateUser3Async(string Token, string Nickname, System.DateTime MemberDOB, string MemberSex, int Stride, int Height, double Weight, int UseImperial, string HeightUnits, string WeightUnits, int StepTarget, int WeightTarget, int PeakFlowTarget, double Fev1Target, object userState)
        {
            if ((this.onBeginUpdateUser3Delegate == null))
            {
                this.onBeginUpdateUser3Delegate = new System.ServiceModel.ClientBase<SPServiceClassSoap>.BeginOperationDelegate(this.OnBeginUpdateUser3);
            }
            if ((this.onEndUpdateUser3Delegate == null))
            {
                this.onEndUpdateUser3Delegate = new System.ServiceModel.ClientBase<SPServiceClassSoap>.EndOperationDelegate(this.OnEndUpdateUser3);
            }
            if ((this.onUpdateUser3CompletedDelegate == null))
            {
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
        System.IAsyncResult SPServiceClassSoap.BeginGetUserDetails3(GetUserDetails3Request request, System.AsyncCallback callback, object asyncState)
        {
            return base.Channel.BeginGetUserDetails3(request, callback, asyncState);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private System.IAsyncResult BeginGetUserDetails3(string Token, System.AsyncCallback callback, object asyncState)
        {
            GetUserDetails3Request inValue = new GetUserDetails3Request();
            inValue.Body = new GetUserDetails3RequestBody();
            inValue.Body.Token = Token;
            return ((SPServiceClassSoap)(this)).BeginGetUserDetails3(inValue, callback, asyncState);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetUserDetails3Response SPServiceClassSoap.EndGetUserDetails3(System.IAsyncResult result)
        {
            return base.Channel.EndGetUserDetails3(result);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private string EndGetUserDetails3(System.IAsyncResult result)
        {
            GetUserDetails3Response retVal = ((SPServiceClassSoap)(this)).EndGetUserDetails3(result);
            return retVal.Body.GetUserDetails3Result;
        }
        private System.IAsyncResult OnBeginGetUserDetails3(object[] inValues, System.AsyncCallback callback, object asyncState)
        {
            string Token = ((string)(inValues[0]));
            return BeginGetUserDetails3(Token, callback, asyncState);
        }
        private object[] OnEndGetUserDetails3(System.IAsyncResult result)
        {
            string retVal = this.EndGetUserDetails3(result);
            return new object[] {
                    retVal};
        }
        private void OnGetUserDetails3Completed(object state)
        {
            if ((this.GetUserDetails3Completed != null))
            {
                System.ServiceModel.ClientBase<SPServiceClassSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<SPServiceClassSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.GetUserDetails3Completed(this, new GetUserDetails3CompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        public void GetUserDetails3Async(string Token)
        {
            this.GetUserDetails3Async(Token, null);
        }
        public void GetUserDetails3Async(string Token, object userState)
        {
            if ((this.onBeginGetUserDetails3Delegate == null))
            {
                this.onBeginGetUserDetails3Delegate = new System.ServiceModel.ClientBase<SPServiceClassSoap>.BeginOperationDelegate(this.OnBeginGetUserDetails3);
            }
            if ((this.onEndGetUserDetails3Delegate == null))
            {
                this.onEndGetUserDetails3Delegate = new System.ServiceModel.ClientBase<SPServiceClassSoap>.EndOperationDelegate(this.OnEndGetUserDetails3);
            }
            if ((this.onGetUserDetails3CompletedDelegate == null))
            {
                this.onGetUserDetails3CompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetUserDetails3Completed);
            }
            base.InvokeAsync(this.onBeginGetUserDetails3Delegate, new object[] {
                        Token}, this.onEndGetUserDetails3Delegate, this.onGetUserDetails3CompletedDelegate, userState);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult SPServiceClassSoap.BeginRegisterUser(RegisterUserRequest request, System.AsyncCallback callback, object asyncState)
        {
            return base.Channel.BeginRegisterUser(request, callback, asyncState);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private System.IAsyncResult BeginRegisterUser(string FirstName, string Surname, string Nickname, int MemberAge, string MemberSex, string MemberEmail, string MemberPassword, System.AsyncCallback callback, object asyncState)
        {
            RegisterUserRequest inValue = new RegisterUserRequest();
            inValue.Body = new RegisterUserRequestBody();
            inValue.Body.FirstName = FirstName;
            inValue.Body.Surname = Surname;
            inValue.Body.Nickname = Nickname;
            inValue.Body.MemberAge = MemberAge;
            inValue.Body.MemberSex = MemberSex;
            inValue.Body.MemberEmail = MemberEmail;
            inValue.Body.MemberPassword = MemberPassword;
            return ((SPServiceClassSoap)(this)).BeginRegisterUser(inValue, callback, asyncState);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RegisterUserResponse SPServiceClassSoap.EndRegisterUser(System.IAsyncResult result)
        {
            return base.Channel.EndRegisterUser(result);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private string EndRegisterUser(System.IAsyncResult result)
        {
            RegisterUserResponse retVal = ((SPServiceClassSoap)(this)).EndRegisterUser(result);
            return retVal.Body.RegisterUserResult;
        }
        private System.IAsyncResult OnBeginRegisterUser(object[] inValues, System.AsyncCallback callback, object asyncState)
        {
            string FirstName = ((string)(inValues[0]));
            string Surname = ((string)(inValues[1]));
            string Nickname = ((string)(inValues[2]));
            int MemberAge = ((int)(inValues[3]));
            string MemberSex = ((string)(inValues[4]));
            string MemberEmail = ((string)(inValues[5]));
            string MemberPassword = ((string)(inValues[6]));
            return BeginRegisterUser(FirstName, Surname, Nickname, MemberAge, MemberSex, MemberEmail, MemberPassword, callback, asyncState);
        }
        private object[] OnEndRegisterUser(System.IAsyncResult result)
        {
            string retVal = this.EndRegisterUser(result);
            return new object[] {
                    retVal};
        }
        private void OnRegisterUserCompleted(object state)
        {
            if ((this.RegisterUserCompleted != null))
            {
                System.ServiceModel.ClientBase<SPServiceClassSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<SPServiceClassSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.RegisterUserCompleted(this, new RegisterUserCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        public void RegisterUserAsync(string FirstName, string Surname, string Nickname, int MemberAge, string MemberSex, string MemberEmail, string MemberPassword)
        {
            this.RegisterUserAsync(FirstName, Surname, Nickname, MemberAge, MemberSex, MemberEmail, MemberPassword, null);
        }
        public void RegisterUserAsync(string FirstName, string Surname, string Nickname, int MemberAge, string MemberSex, string MemberEmail, string MemberPassword, object userState)
        {
            if ((this.onBeginRegisterUserDelegate == null))
            {
                this.onBeginRegisterUserDelegate = new System.ServiceModel.ClientBase<SPServiceClassSoap>.BeginOperationDelegate(this.OnBeginRegisterUser);
            }
            if ((this.onEndRegisterUserDelegate == null))
            {
                this.onEndRegisterUserDelegate = new System.ServiceModel.ClientBase<SPServiceClassSoap>.EndOperationDelegate(this.OnEndRegisterUser);
            }
            if ((this.onRegisterUserCompletedDelegate == null))
            {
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
        System.IAsyncResult SPServiceClassSoap.BeginUserEmailExists(UserEmailExistsRequest request, System.AsyncCallback callback, object asyncState)
        {
            return base.Channel.BeginUserEmailExists(request, callback, asyncState);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private System.IAsyncResult BeginUserEmailExists(string Email, System.AsyncCallback callback, object asyncState)
        {
            UserEmailExistsRequest inValue = new UserEmailExistsRequest();
            inValue.Body = new UserEmailExistsRequestBody();
            inValue.Body.Email = Email;
            return ((SPServiceClassSoap)(this)).BeginUserEmailExists(inValue, callback, asyncState);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        UserEmailExistsResponse SPServiceClassSoap.EndUserEmailExists(System.IAsyncResult result)
        {
            return base.Channel.EndUserEmailExists(result);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private string EndUserEmailExists(System.IAsyncResult result)
        {
            UserEmailExistsResponse retVal = ((SPServiceClassSoap)(this)).EndUserEmailExists(result);
            return retVal.Body.UserEmailExistsResult;
        }
        private System.IAsyncResult OnBeginUserEmailExists(object[] inValues, System.AsyncCallback callback, object asyncState)
        {
            string Email = ((string)(inValues[0]));
            return BeginUserEmailExists(Email, callback, asyncState);
        }
        private object[] OnEndUserEmailExists(System.IAsyncResult result)
        {
            string retVal = this.EndUserEmailExists(result);
            return new object[] {
                    retVal};
        }
        private void OnUserEmailExistsCompleted(object state)
        {
            if ((this.UserEmailExistsCompleted != null))
            {
                System.ServiceModel.ClientBase<SPServiceClassSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<SPServiceClassSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.UserEmailExistsCompleted(this, new UserEmailExistsCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        public void UserEmailExistsAsync(string Email)
        {
            this.UserEmailExistsAsync(Email, null);
        }
        public void UserEmailExistsAsync(string Email, object userState)
        {
            if ((this.onBeginUserEmailExistsDelegate == null))
            {
                this.onBeginUserEmailExistsDelegate = new System.ServiceModel.ClientBase<SPServiceClassSoap>.BeginOperationDelegate(this.OnBeginUserEmailExists);
            }
            if ((this.onEndUserEmailExistsDelegate == null))
            {
                this.onEndUserEmailExistsDelegate = new System.ServiceModel.ClientBase<SPServiceClassSoap>.EndOperationDelegate(this.OnEndUserEmailExists);
            }
            if ((this.onUserEmailExistsCompletedDelegate == null))
            {
                this.onUserEmailExistsCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnUserEmailExistsCompleted);
            }
            base.InvokeAsync(this.onBeginUserEmailExistsDelegate, new object[] {
                        Email}, this.onEndUserEmailExistsDelegate, this.onUserEmailExistsCompletedDelegate, userState);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult SPServiceClassSoap.BeginValidateId(ValidateIdRequest request, System.AsyncCallback callback, object asyncState)
        {
            return base.Channel.BeginValidateId(request, callback, asyncState);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private System.IAsyncResult BeginValidateId(int UserID, string Password, System.AsyncCallback callback, object asyncState)
        {
            ValidateIdRequest inValue = new ValidateIdRequest();
            inValue.Body = new ValidateIdRequestBody();
            inValue.Body.UserID = UserID;
            inValue.Body.Password = Password;
            return ((SPServiceClassSoap)(this)).BeginValidateId(inValue, callback, asyncState);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValidateIdResponse SPServiceClassSoap.EndValidateId(System.IAsyncResult result)
        {
            return base.Channel.EndValidateId(result);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private string EndValidateId(System.IAsyncResult result)
        {
            ValidateIdResponse retVal = ((SPServiceClassSoap)(this)).EndValidateId(result);
            return retVal.Body.ValidateIdResult;
        }
        private System.IAsyncResult OnBeginValidateId(object[] inValues, System.AsyncCallback callback, object asyncState)
        {
            int UserID = ((int)(inValues[0]));
            string Password = ((string)(inValues[1]));
            return BeginValidateId(UserID, Password, callback, asyncState);
        }
        private object[] OnEndValidateId(System.IAsyncResult result)
        {
            string retVal = this.EndValidateId(result);
            return new object[] {
                    retVal};
        }
        private void OnValidateIdCompleted(object state)
        {
            if ((this.ValidateIdCompleted != null))
            {
                System.ServiceModel.ClientBase<SPServiceClassSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<SPServiceClassSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.ValidateIdCompleted(this, new ValidateIdCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        public void ValidateIdAsync(int UserID, string Password)
        {
            this.ValidateIdAsync(UserID, Password, null);
        }
        public void ValidateIdAsync(int UserID, string Password, object userState)
        {
            if ((this.onBeginValidateIdDelegate == null))
            {
                this.onBeginValidateIdDelegate = new System.ServiceModel.ClientBase<SPServiceClassSoap>.BeginOperationDelegate(this.OnBeginValidateId);
            }
            if ((this.onEndValidateIdDelegate == null))
            {
                this.onEndValidateIdDelegate = new System.ServiceModel.ClientBase<SPServiceClassSoap>.EndOperationDelegate(this.OnEndValidateId);
            }
            if ((this.onValidateIdCompletedDelegate == null))
            {
                this.onValidateIdCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnValidateIdCompleted);
            }
            base.InvokeAsync(this.onBeginValidateIdDelegate, new object[] {
                        UserID,
                        Password}, this.onEndValidateIdDelegate, this.onValidateIdCompletedDelegate, userState);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult SPServiceClassSoap.BeginValidateUser(ValidateUserRequest request, System.AsyncCallback callback, object asyncState)
        {
            return base.Channel.BeginValidateUser(request, callback, asyncState);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private System.IAsyncResult BeginValidateUser(string Email, string Password, System.AsyncCallback callback, object asyncState)
        {
            ValidateUserRequest inValue = new ValidateUserRequest();
            inValue.Body = new ValidateUserRequestBody();
            inValue.Body.Email = Email;
            inValue.Body.Password = Password;
            return ((SPServiceClassSoap)(this)).BeginValidateUser(inValue, callback, asyncState);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValidateUserResponse SPServiceClassSoap.EndValidateUser(System.IAsyncResult result)
        {
            return base.Channel.EndValidateUser(result);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private string EndValidateUser(System.IAsyncResult result)
        {
            ValidateUserResponse retVal = ((SPServiceClassSoap)(this)).EndValidateUser(result);
            return retVal.Body.ValidateUserResult;
        }
        private System.IAsyncResult OnBeginValidateUser(object[] inValues, System.AsyncCallback callback, object asyncState)
        {
            string Email = ((string)(inValues[0]));
            string Password = ((string)(inValues[1]));
            return BeginValidateUser(Email, Password, callback, asyncState);
        }
        private object[] OnEndValidateUser(System.IAsyncResult result)
        {
            string retVal = this.EndValidateUser(result);
            return new object[] {
                    retVal};
        }
        private void OnValidateUserCompleted(object state)
        {
            if ((this.ValidateUserCompleted != null))
            {
                System.ServiceModel.ClientBase<SPServiceClassSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<SPServiceClassSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.ValidateUserCompleted(this, new ValidateUserCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        public void ValidateUserAsync(string Email, string Password)
        {
            this.ValidateUserAsync(Email, Password, null);
        }
        public void ValidateUserAsync(string Email, string Password, object userState)
        {
            if ((this.onBeginValidateUserDelegate == null))
            {
                this.onBeginValidateUserDelegate = new System.ServiceModel.ClientBase<SPServiceClassSoap>.BeginOperationDelegate(this.OnBeginValidateUser);
            }
            if ((this.onEndValidateUserDelegate == null))
            {
                this.onEndValidateUserDelegate = new System.ServiceModel.ClientBase<SPServiceClassSoap>.EndOperationDelegate(this.OnEndValidateUser);
            }
            if ((this.onValidateUserCompletedDelegate == null))
            {
                this.onValidateUserCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnValidateUserCompleted);
            }
            base.InvokeAsync(this.onBeginValidateUserDelegate, new object[] {
                        Email,
                        Password}, this.onEndValidateUserDelegate, this.onValidateUserCompletedDelegate, userState);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult SPServiceClassSoap.BeginUpdateDiary(UpdateDiaryRequest request, System.AsyncCallback callback, object asyncState)
        {
            return base.Channel.BeginUpdateDiary(request, callback, asyncState);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private System.IAsyncResult BeginUpdateDiary(string Token, System.DateTime DateConsumed, int MealType, int MealStatus, string ImageBASE64, System.AsyncCallback callback, object asyncState)
        {
            UpdateDiaryRequest inValue = new UpdateDiaryRequest();
            inValue.Body = new UpdateDiaryRequestBody();
            inValue.Body.Token = Token;
            inValue.Body.DateConsumed = DateConsumed;
            inValue.Body.MealType = MealType;
            inValue.Body.MealStatus = MealStatus;
            inValue.Body.ImageBASE64 = ImageBASE64;
            return ((SPServiceClassSoap)(this)).BeginUpdateDiary(inValue, callback, asyncState);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        UpdateDiaryResponse SPServiceClassSoap.EndUpdateDiary(System.IAsyncResult result)
        {
            return base.Channel.EndUpdateDiary(result);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private string EndUpdateDiary(System.IAsyncResult result)
        {
            UpdateDiaryResponse retVal = ((SPServiceClassSoap)(this)).EndUpdateDiary(result);
            return retVal.Body.UpdateDiaryResult;
        }
        private System.IAsyncResult OnBeginUpdateDiary(object[] inValues, System.AsyncCallback callback, object asyncState)
        {
            string Token = ((string)(inValues[0]));
            System.DateTime DateConsumed = ((System.DateTime)(inValues[1]));
            int MealType = ((int)(inValues[2]));
            int MealStatus = ((int)(inValues[3]));
            string ImageBASE64 = ((string)(inValues[4]));
            return BeginUpdateDiary(Token, DateConsumed, MealType, MealStatus, ImageBASE64, callback, asyncState);
        }
        private object[] OnEndUpdateDiary(System.IAsyncResult result)
        {
            string retVal = this.EndUpdateDiary(result);
            return new object[] {
                    retVal};
        }
        private void OnUpdateDiaryCompleted(object state)
        {
            if ((this.UpdateDiaryCompleted != null))
            {
                System.ServiceModel.ClientBase<SPServiceClassSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<SPServiceClassSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.UpdateDiaryCompleted(this, new UpdateDiaryCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        public void UpdateDiaryAsync(string Token, System.DateTime DateConsumed, int MealType, int MealStatus, string ImageBASE64)
        {
            this.UpdateDiaryAsync(Token, DateConsumed, MealType, MealStatus, ImageBASE64, null);
        }
        public void UpdateDiaryAsync(string Token, System.DateTime DateConsumed, int MealType, int MealStatus, string ImageBASE64, object userState)
        {
            if ((this.onBeginUpdateDiaryDelegate == null))
            {
                this.onBeginUpdateDiaryDelegate = new System.ServiceModel.ClientBase<SPServiceClassSoap>.BeginOperationDelegate(this.OnBeginUpdateDiary);
            }
            if ((this.onEndUpdateDiaryDelegate == null))
            {
                this.onEndUpdateDiaryDelegate = new System.ServiceModel.ClientBase<SPServiceClassSoap>.EndOperationDelegate(this.OnEndUpdateDiary);
            }
            if ((this.onUpdateDiaryCompletedDelegate == null))
            {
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
        System.IAsyncResult SPServiceClassSoap.BeginGetFoodDiaryDataDaily(GetFoodDiaryDataDailyRequest request, System.AsyncCallback callback, object asyncState)
        {
            return base.Channel.BeginGetFoodDiaryDataDaily(request, callback, asyncState);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private System.IAsyncResult BeginGetFoodDiaryDataDaily(string Token, System.DateTime DateConsumed, System.AsyncCallback callback, object asyncState)
        {
            GetFoodDiaryDataDailyRequest inValue = new GetFoodDiaryDataDailyRequest();
            inValue.Body = new GetFoodDiaryDataDailyRequestBody();
            inValue.Body.Token = Token;
            inValue.Body.DateConsumed = DateConsumed;
            return ((SPServiceClassSoap)(this)).BeginGetFoodDiaryDataDaily(inValue, callback, asyncState);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetFoodDiaryDataDailyResponse SPServiceClassSoap.EndGetFoodDiaryDataDaily(System.IAsyncResult result)
        {
            return base.Channel.EndGetFoodDiaryDataDaily(result);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private string EndGetFoodDiaryDataDaily(System.IAsyncResult result)
        {
            GetFoodDiaryDataDailyResponse retVal = ((SPServiceClassSoap)(this)).EndGetFoodDiaryDataDaily(result);
            return retVal.Body.GetFoodDiaryDataDailyResult;
        }
        private System.IAsyncResult OnBeginGetFoodDiaryDataDaily(object[] inValues, System.AsyncCallback callback, object asyncState)
        {
            string Token = ((string)(inValues[0]));
            System.DateTime DateConsumed = ((System.DateTime)(inValues[1]));
            return BeginGetFoodDiaryDataDaily(Token, DateConsumed, callback, asyncState);
        }
        private object[] OnEndGetFoodDiaryDataDaily(System.IAsyncResult result)
        {
            string retVal = this.EndGetFoodDiaryDataDaily(result);
            return new object[] {
                    retVal};
        }
        private void OnGetFoodDiaryDataDailyCompleted(object state)
        {
            if ((this.GetFoodDiaryDataDailyCompleted != null))
            {
                System.ServiceModel.ClientBase<SPServiceClassSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<SPServiceClassSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.GetFoodDiaryDataDailyCompleted(this, new GetFoodDiaryDataDailyCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        public void GetFoodDiaryDataDailyAsync(string Token, System.DateTime DateConsumed)
        {
            this.GetFoodDiaryDataDailyAsync(Token, DateConsumed, null);
        }
        public void GetFoodDiaryDataDailyAsync(string Token, System.DateTime DateConsumed, object userState)
        {
            if ((this.onBeginGetFoodDiaryDataDailyDelegate == null))
            {
                this.onBeginGetFoodDiaryDataDailyDelegate = new System.ServiceModel.ClientBase<SPServiceClassSoap>.BeginOperationDelegate(this.OnBeginGetFoodDiaryDataDaily);
            }
            if ((this.onEndGetFoodDiaryDataDailyDelegate == null))
            {
                this.onEndGetFoodDiaryDataDailyDelegate = new System.ServiceModel.ClientBase<SPServiceClassSoap>.EndOperationDelegate(this.OnEndGetFoodDiaryDataDaily);
            }
            if ((this.onGetFoodDiaryDataDailyCompletedDelegate == null))
            {
                this.onGetFoodDiaryDataDailyCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetFoodDiaryDataDailyCompleted);
            }
            base.InvokeAsync(this.onBeginGetFoodDiaryDataDailyDelegate, new object[] {
                        Token,
                        DateConsumed}, this.onEndGetFoodDiaryDataDailyDelegate, this.onGetFoodDiaryDataDailyCompletedDelegate, userState);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult SPServiceClassSoap.BeginUploadData(UploadDataRequest request, System.AsyncCallback callback, object asyncState)
        {
            return base.Channel.BeginUploadData(request, callback, asyncState);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private System.IAsyncResult BeginUploadData(string Token, int DeviceType, System.DateTime LogDate, decimal Data1, decimal Data2, decimal Data3, decimal Data4, decimal Data5, decimal Data6, string RawData, System.AsyncCallback callback, object asyncState)
        {
            UploadDataRequest inValue = new UploadDataRequest();
            inValue.Body = new UploadDataRequestBody();
            inValue.Body.Token = Token;
            inValue.Body.DeviceType = DeviceType;
            inValue.Body.LogDate = LogDate;
            inValue.Body.Data1 = Data1;
            inValue.Body.Data2 = Data2;
            inValue.Body.Data3 = Data3;
            inValue.Body.Data4 = Data4;
            inValue.Body.Data5 = Data5;
            inValue.Body.Data6 = Data6;
            inValue.Body.RawData = RawData;
            return ((SPServiceClassSoap)(this)).BeginUploadData(inValue, callback, asyncState);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        UploadDataResponse SPServiceClassSoap.EndUploadData(System.IAsyncResult result)
        {
            return base.Channel.EndUploadData(result);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private string EndUploadData(System.IAsyncResult result)
        {
            UploadDataResponse retVal = ((SPServiceClassSoap)(this)).EndUploadData(result);
            return retVal.Body.UploadDataResult;
        }
        private System.IAsyncResult OnBeginUploadData(object[] inValues, System.AsyncCallback callback, object asyncState)
        {
            string Token = ((string)(inValues[0]));
            int DeviceType = ((int)(inValues[1]));
            System.DateTime LogDate = ((System.DateTime)(inValues[2]));
            decimal Data1 = ((decimal)(inValues[3]));
            decimal Data2 = ((decimal)(inValues[4]));
            decimal Data3 = ((decimal)(inValues[5]));
            decimal Data4 = ((decimal)(inValues[6]));
            decimal Data5 = ((decimal)(inValues[7]));
            decimal Data6 = ((decimal)(inValues[8]));
            string RawData = ((string)(inValues[9]));
            return BeginUploadData(Token, DeviceType, LogDate, Data1, Data2, Data3, Data4, Data5, Data6, RawData, callback, asyncState);
        }
        private object[] OnEndUploadData(System.IAsyncResult result)
        {
            string retVal = this.EndUploadData(result);
            return new object[] {
                    retVal};
        }
        private void OnUploadDataCompleted(object state)
        {
            if ((this.UploadDataCompleted != null))
            {
                System.ServiceModel.ClientBase<SPServiceClassSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<SPServiceClassSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.UploadDataCompleted(this, new UploadDataCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        public void UploadDataAsync(string Token, int DeviceType, System.DateTime LogDate, decimal Data1, decimal Data2, decimal Data3, decimal Data4, decimal Data5, decimal Data6, string RawData)
        {
            this.UploadDataAsync(Token, DeviceType, LogDate, Data1, Data2, Data3, Data4, Data5, Data6, RawData, null);
        }
        public void UploadDataAsync(string Token, int DeviceType, System.DateTime LogDate, decimal Data1, decimal Data2, decimal Data3, decimal Data4, decimal Data5, decimal Data6, string RawData, object userState)
        {
            if ((this.onBeginUploadDataDelegate == null))
            {
                this.onBeginUploadDataDelegate = new System.ServiceModel.ClientBase<SPServiceClassSoap>.BeginOperationDelegate(this.OnBeginUploadData);
            }
            if ((this.onEndUploadDataDelegate == null))
            {
                this.onEndUploadDataDelegate = new System.ServiceModel.ClientBase<SPServiceClassSoap>.EndOperationDelegate(this.OnEndUploadData);
            }
            if ((this.onUploadDataCompletedDelegate == null))
            {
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
        System.IAsyncResult SPServiceClassSoap.BeginInviteUserToGroup(InviteUserToGroupRequest request, System.AsyncCallback callback, object asyncState)
        {
            return base.Channel.BeginInviteUserToGroup(request, callback, asyncState);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private System.IAsyncResult BeginInviteUserToGroup(string Token, int GroupID, string Email, System.AsyncCallback callback, object asyncState)
        {
            InviteUserToGroupRequest inValue = new InviteUserToGroupRequest();
            inValue.Body = new InviteUserToGroupRequestBody();
            inValue.Body.Token = Token;
            inValue.Body.GroupID = GroupID;
            inValue.Body.Email = Email;
            return ((SPServiceClassSoap)(this)).BeginInviteUserToGroup(inValue, callback, asyncState);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        InviteUserToGroupResponse SPServiceClassSoap.EndInviteUserToGroup(System.IAsyncResult result)
        {
            return base.Channel.EndInviteUserToGroup(result);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private string EndInviteUserToGroup(System.IAsyncResult result)
        {
            InviteUserToGroupResponse retVal = ((SPServiceClassSoap)(this)).EndInviteUserToGroup(result);
            return retVal.Body.InviteUserToGroupResult;
        }
        private System.IAsyncResult OnBeginInviteUserToGroup(object[] inValues, System.AsyncCallback callback, object asyncState)
        {
            string Token = ((string)(inValues[0]));
            int GroupID = ((int)(inValues[1]));
            string Email = ((string)(inValues[2]));
            return BeginInviteUserToGroup(Token, GroupID, Email, callback, asyncState);
        }
        private object[] OnEndInviteUserToGroup(System.IAsyncResult result)
        {
            string retVal = this.EndInviteUserToGroup(result);
            return new object[] {
                    retVal};
        }
        private void OnInviteUserToGroupCompleted(object state)
        {
            if ((this.InviteUserToGroupCompleted != null))
            {
                System.ServiceModel.ClientBase<SPServiceClassSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<SPServiceClassSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.InviteUserToGroupCompleted(this, new InviteUserToGroupCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        public void InviteUserToGroupAsync(string Token, int GroupID, string Email)
        {
            this.InviteUserToGroupAsync(Token, GroupID, Email, null);
        }
        public void InviteUserToGroupAsync(string Token, int GroupID, string Email, object userState)
        {
            if ((this.onBeginInviteUserToGroupDelegate == null))
            {
                this.onBeginInviteUserToGroupDelegate = new System.ServiceModel.ClientBase<SPServiceClassSoap>.BeginOperationDelegate(this.OnBeginInviteUserToGroup);
            }
            if ((this.onEndInviteUserToGroupDelegate == null))
            {
                this.onEndInviteUserToGroupDelegate = new System.ServiceModel.ClientBase<SPServiceClassSoap>.EndOperationDelegate(this.OnEndInviteUserToGroup);
            }
            if ((this.onInviteUserToGroupCompletedDelegate == null))
            {
                this.onInviteUserToGroupCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnInviteUserToGroupCompleted);
            }
            base.InvokeAsync(this.onBeginInviteUserToGroupDelegate, new object[] {
                        Token,
                        GroupID,
                        Email}, this.onEndInviteUserToGroupDelegate, this.onInviteUserToGroupCompletedDelegate, userState);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult SPServiceClassSoap.BeginJoinGroup(JoinGroupRequest request, System.AsyncCallback callback, object asyncState)
        {
            return base.Channel.BeginJoinGroup(request, callback, asyncState);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private System.IAsyncResult BeginJoinGroup(string Token, int GroupID, System.AsyncCallback callback, object asyncState)
        {
            JoinGroupRequest inValue = new JoinGroupRequest();
            inValue.Body = new JoinGroupRequestBody();
            inValue.Body.Token = Token;
            inValue.Body.GroupID = GroupID;
            return ((SPServiceClassSoap)(this)).BeginJoinGroup(inValue, callback, asyncState);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        JoinGroupResponse SPServiceClassSoap.EndJoinGroup(System.IAsyncResult result)
        {
            return base.Channel.EndJoinGroup(result);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private string EndJoinGroup(System.IAsyncResult result)
        {
            JoinGroupResponse retVal = ((SPServiceClassSoap)(this)).EndJoinGroup(result);
            return retVal.Body.JoinGroupResult;
        }
        private System.IAsyncResult OnBeginJoinGroup(object[] inValues, System.AsyncCallback callback, object asyncState)
        {
            string Token = ((string)(inValues[0]));
            int GroupID = ((int)(inValues[1]));
            return BeginJoinGroup(Token, GroupID, callback, asyncState);
        }
        private object[] OnEndJoinGroup(System.IAsyncResult result)
        {
            string retVal = this.EndJoinGroup(result);
            return new object[] {
                    retVal};
        }
        private void OnJoinGroupCompleted(object state)
        {
            if ((this.JoinGroupCompleted != null))
            {
                System.ServiceModel.ClientBase<SPServiceClassSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<SPServiceClassSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.JoinGroupCompleted(this, new JoinGroupCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        public void JoinGroupAsync(string Token, int GroupID)
        {
            this.JoinGroupAsync(Token, GroupID, null);
        }
        public void JoinGroupAsync(string Token, int GroupID, object userState)
        {
            if ((this.onBeginJoinGroupDelegate == null))
            {
                this.onBeginJoinGroupDelegate = new System.ServiceModel.ClientBase<SPServiceClassSoap>.BeginOperationDelegate(this.OnBeginJoinGroup);
            }
            if ((this.onEndJoinGroupDelegate == null))
            {
                this.onEndJoinGroupDelegate = new System.ServiceModel.ClientBase<SPServiceClassSoap>.EndOperationDelegate(this.OnEndJoinGroup);
            }
            if ((this.onJoinGroupCompletedDelegate == null))
            {
                this.onJoinGroupCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnJoinGroupCompleted);
            }
            base.InvokeAsync(this.onBeginJoinGroupDelegate, new object[] {
                        Token,
                        GroupID}, this.onEndJoinGroupDelegate, this.onJoinGroupCompletedDelegate, userState);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult SPServiceClassSoap.BeginGetGroups(GetGroupsRequest request, System.AsyncCallback callback, object asyncState)
        {
            return base.Channel.BeginGetGroups(request, callback, asyncState);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private System.IAsyncResult BeginGetGroups(string Token, System.AsyncCallback callback, object asyncState)
        {
            GetGroupsRequest inValue = new GetGroupsRequest();
            inValue.Body = new GetGroupsRequestBody();
            inValue.Body.Token = Token;
            return ((SPServiceClassSoap)(this)).BeginGetGroups(inValue, callback, asyncState);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetGroupsResponse SPServiceClassSoap.EndGetGroups(System.IAsyncResult result)
        {
            return base.Channel.EndGetGroups(result);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private string EndGetGroups(System.IAsyncResult result)
        {
            GetGroupsResponse retVal = ((SPServiceClassSoap)(this)).EndGetGroups(result);
            return retVal.Body.GetGroupsResult;
        }
        private System.IAsyncResult OnBeginGetGroups(object[] inValues, System.AsyncCallback callback, object asyncState)
        {
            string Token = ((string)(inValues[0]));
            return BeginGetGroups(Token, callback, asyncState);
        }
        private object[] OnEndGetGroups(System.IAsyncResult result)
        {
            string retVal = this.EndGetGroups(result);
            return new object[] {
                    retVal};
        }
        private void OnGetGroupsCompleted(object state)
        {
            if ((this.GetGroupsCompleted != null))
            {
                System.ServiceModel.ClientBase<SPServiceClassSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<SPServiceClassSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.GetGroupsCompleted(this, new GetGroupsCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        public void GetGroupsAsync(string Token)
        {
            this.GetGroupsAsync(Token, null);
        }
        public void GetGroupsAsync(string Token, object userState)
        {
            if ((this.onBeginGetGroupsDelegate == null))
            {
                this.onBeginGetGroupsDelegate = new System.ServiceModel.ClientBase<SPServiceClassSoap>.BeginOperationDelegate(this.OnBeginGetGroups);
            }
            if ((this.onEndGetGroupsDelegate == null))
            {
                this.onEndGetGroupsDelegate = new System.ServiceModel.ClientBase<SPServiceClassSoap>.EndOperationDelegate(this.OnEndGetGroups);
            }
            if ((this.onGetGroupsCompletedDelegate == null))
            {
                this.onGetGroupsCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetGroupsCompleted);
            }
            base.InvokeAsync(this.onBeginGetGroupsDelegate, new object[] {
                        Token}, this.onEndGetGroupsDelegate, this.onGetGroupsCompletedDelegate, userState);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult SPServiceClassSoap.BeginGetGroupDataSummary(GetGroupDataSummaryRequest request, System.AsyncCallback callback, object asyncState)
        {
            return base.Channel.BeginGetGroupDataSummary(request, callback, asyncState);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private System.IAsyncResult BeginGetGroupDataSummary(string Token, int GroupID, int DaysToChart, System.AsyncCallback callback, object asyncState)
        {
            GetGroupDataSummaryRequest inValue = new GetGroupDataSummaryRequest();
            inValue.Body = new GetGroupDataSummaryRequestBody();
            inValue.Body.Token = Token;
            inValue.Body.GroupID = GroupID;
            inValue.Body.DaysToChart = DaysToChart;
            return ((SPServiceClassSoap)(this)).BeginGetGroupDataSummary(inValue, callback, asyncState);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetGroupDataSummaryResponse SPServiceClassSoap.EndGetGroupDataSummary(System.IAsyncResult result)
        {
            return base.Channel.EndGetGroupDataSummary(result);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private string EndGetGroupDataSummary(System.IAsyncResult result)
        {
            GetGroupDataSummaryResponse retVal = ((SPServiceClassSoap)(this)).EndGetGroupDataSummary(result);
            return retVal.Body.GetGroupDataSummaryResult;
        }
        private System.IAsyncResult OnBeginGetGroupDataSummary(object[] inValues, System.AsyncCallback callback, object asyncState)
        {
            string Token = ((string)(inValues[0]));
            int GroupID = ((int)(inValues[1]));
            int DaysToChart = ((int)(inValues[2]));
            return BeginGetGroupDataSummary(Token, GroupID, DaysToChart, callback, asyncState);
        }
        private object[] OnEndGetGroupDataSummary(System.IAsyncResult result)
        {
            string retVal = this.EndGetGroupDataSummary(result);
            return new object[] {
                    retVal};
        }
        private void OnGetGroupDataSummaryCompleted(object state)
        {
            if ((this.GetGroupDataSummaryCompleted != null))
            {
                System.ServiceModel.ClientBase<SPServiceClassSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<SPServiceClassSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.GetGroupDataSummaryCompleted(this, new GetGroupDataSummaryCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        public void GetGroupDataSummaryAsync(string Token, int GroupID, int DaysToChart)
        {
            this.GetGroupDataSummaryAsync(Token, GroupID, DaysToChart, null);
        }
        public void GetGroupDataSummaryAsync(string Token, int GroupID, int DaysToChart, object userState)
        {
            if ((this.onBeginGetGroupDataSummaryDelegate == null))
            {
                this.onBeginGetGroupDataSummaryDelegate = new System.ServiceModel.ClientBase<SPServiceClassSoap>.BeginOperationDelegate(this.OnBeginGetGroupDataSummary);
            }
            if ((this.onEndGetGroupDataSummaryDelegate == null))
            {
                this.onEndGetGroupDataSummaryDelegate = new System.ServiceModel.ClientBase<SPServiceClassSoap>.EndOperationDelegate(this.OnEndGetGroupDataSummary);
            }
            if ((this.onGetGroupDataSummaryCompletedDelegate == null))
            {
                this.onGetGroupDataSummaryCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetGroupDataSummaryCompleted);
            }
            base.InvokeAsync(this.onBeginGetGroupDataSummaryDelegate, new object[] {
                        Token,
                        GroupID,
                        DaysToChart}, this.onEndGetGroupDataSummaryDelegate, this.onGetGroupDataSummaryCompletedDelegate, userState);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult SPServiceClassSoap.BeginSearchGroups(SearchGroupsRequest request, System.AsyncCallback callback, object asyncState)
        {
            return base.Channel.BeginSearchGroups(request, callback, asyncState);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private System.IAsyncResult BeginSearchGroups(string Token, string SearchKeywords, System.AsyncCallback callback, object asyncState)
        {
            SearchGroupsRequest inValue = new SearchGroupsRequest();
            inValue.Body = new SearchGroupsRequestBody();
            inValue.Body.Token = Token;
            inValue.Body.SearchKeywords = SearchKeywords;
            return ((SPServiceClassSoap)(this)).BeginSearchGroups(inValue, callback, asyncState);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SearchGroupsResponse SPServiceClassSoap.EndSearchGroups(System.IAsyncResult result)
        {
            return base.Channel.EndSearchGroups(result);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private string EndSearchGroups(System.IAsyncResult result)
        {
            SearchGroupsResponse retVal = ((SPServiceClassSoap)(this)).EndSearchGroups(result);
            return retVal.Body.SearchGroupsResult;
        }
        private System.IAsyncResult OnBeginSearchGroups(object[] inValues, System.AsyncCallback callback, object asyncState)
        {
            string Token = ((string)(inValues[0]));
            string SearchKeywords = ((string)(inValues[1]));
            return BeginSearchGroups(Token, SearchKeywords, callback, asyncState);
        }
        private object[] OnEndSearchGroups(System.IAsyncResult result)
        {
            string retVal = this.EndSearchGroups(result);
            return new object[] {
                    retVal};
        }
        private void OnSearchGroupsCompleted(object state)
        {
            if ((this.SearchGroupsCompleted != null))
            {
                System.ServiceModel.ClientBase<SPServiceClassSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<SPServiceClassSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.SearchGroupsCompleted(this, new SearchGroupsCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        public void SearchGroupsAsync(string Token, string SearchKeywords)
        {
            this.SearchGroupsAsync(Token, SearchKeywords, null);
        }
        public void SearchGroupsAsync(string Token, string SearchKeywords, object userState)
        {
            if ((this.onBeginSearchGroupsDelegate == null))
            {
                this.onBeginSearchGroupsDelegate = new System.ServiceModel.ClientBase<SPServiceClassSoap>.BeginOperationDelegate(this.OnBeginSearchGroups);
            }
            if ((this.onEndSearchGroupsDelegate == null))
            {
                this.onEndSearchGroupsDelegate = new System.ServiceModel.ClientBase<SPServiceClassSoap>.EndOperationDelegate(this.OnEndSearchGroups);
            }
            if ((this.onSearchGroupsCompletedDelegate == null))
            {
                this.onSearchGroupsCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnSearchGroupsCompleted);
            }
            base.InvokeAsync(this.onBeginSearchGroupsDelegate, new object[] {
                        Token,
                        SearchKeywords}, this.onEndSearchGroupsDelegate, this.onSearchGroupsCompletedDelegate, userState);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult SPServiceClassSoap.BeginCreateGroup(CreateGroupRequest request, System.AsyncCallback callback, object asyncState)
        {
            return base.Channel.BeginCreateGroup(request, callback, asyncState);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private System.IAsyncResult BeginCreateGroup(string Token, int GroupID, string GroupName, string GroupTagline, string GroupDescription, int PrivacySetting, System.AsyncCallback callback, object asyncState)
        {
            CreateGroupRequest inValue = new CreateGroupRequest();
            inValue.Body = new CreateGroupRequestBody();
            inValue.Body.Token = Token;
            inValue.Body.GroupID = GroupID;
            inValue.Body.GroupName = GroupName;
            inValue.Body.GroupTagline = GroupTagline;
            inValue.Body.GroupDescription = GroupDescription;
            inValue.Body.PrivacySetting = PrivacySetting;
            return ((SPServiceClassSoap)(this)).BeginCreateGroup(inValue, callback, asyncState);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        CreateGroupResponse SPServiceClassSoap.EndCreateGroup(System.IAsyncResult result)
        {
            return base.Channel.EndCreateGroup(result);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private string EndCreateGroup(System.IAsyncResult result)
        {
            CreateGroupResponse retVal = ((SPServiceClassSoap)(this)).EndCreateGroup(result);
            return retVal.Body.CreateGroupResult;
        }
        private System.IAsyncResult OnBeginCreateGroup(object[] inValues, System.AsyncCallback callback, object asyncState)
        {
            string Token = ((string)(inValues[0]));
            int GroupID = ((int)(inValues[1]));
            string GroupName = ((string)(inValues[2]));
            string GroupTagline = ((string)(inValues[3]));
            string GroupDescription = ((string)(inValues[4]));
            int PrivacySetting = ((int)(inValues[5]));
            return BeginCreateGroup(Token, GroupID, GroupName, GroupTagline, GroupDescription, PrivacySetting, callback, asyncState);
        }
        private object[] OnEndCreateGroup(System.IAsyncResult result)
        {
            string retVal = this.EndCreateGroup(result);
            return new object[] {
                    retVal};
        }
        private void OnCreateGroupCompleted(object state)
        {
            if ((this.CreateGroupCompleted != null))
            {
                System.ServiceModel.ClientBase<SPServiceClassSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<SPServiceClassSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.CreateGroupCompleted(this, new CreateGroupCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        public void CreateGroupAsync(string Token, int GroupID, string GroupName, string GroupTagline, string GroupDescription, int PrivacySetting)
        {
            this.CreateGroupAsync(Token, GroupID, GroupName, GroupTagline, GroupDescription, PrivacySetting, null);
        }
        public void CreateGroupAsync(string Token, int GroupID, string GroupName, string GroupTagline, string GroupDescription, int PrivacySetting, object userState)
        {
            if ((this.onBeginCreateGroupDelegate == null))
            {
                this.onBeginCreateGroupDelegate = new System.ServiceModel.ClientBase<SPServiceClassSoap>.BeginOperationDelegate(this.OnBeginCreateGroup);
            }
            if ((this.onEndCreateGroupDelegate == null))
            {
                this.onEndCreateGroupDelegate = new System.ServiceModel.ClientBase<SPServiceClassSoap>.EndOperationDelegate(this.OnEndCreateGroup);
            }
            if ((this.onCreateGroupCompletedDelegate == null))
            {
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
        System.IAsyncResult SPServiceClassSoap.BeginLeaveGroup(LeaveGroupRequest request, System.AsyncCallback callback, object asyncState)
        {
            return base.Channel.BeginLeaveGroup(request, callback, asyncState);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private System.IAsyncResult BeginLeaveGroup(string Token, int GroupID, System.AsyncCallback callback, object asyncState)
        {
            LeaveGroupRequest inValue = new LeaveGroupRequest();
            inValue.Body = new LeaveGroupRequestBody();
            inValue.Body.Token = Token;
            inValue.Body.GroupID = GroupID;
            return ((SPServiceClassSoap)(this)).BeginLeaveGroup(inValue, callback, asyncState);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        LeaveGroupResponse SPServiceClassSoap.EndLeaveGroup(System.IAsyncResult result)
        {
            return base.Channel.EndLeaveGroup(result);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private string EndLeaveGroup(System.IAsyncResult result)
        {
            LeaveGroupResponse retVal = ((SPServiceClassSoap)(this)).EndLeaveGroup(result);
            return retVal.Body.LeaveGroupResult;
        }
        private System.IAsyncResult OnBeginLeaveGroup(object[] inValues, System.AsyncCallback callback, object asyncState)
        {
            string Token = ((string)(inValues[0]));
            int GroupID = ((int)(inValues[1]));
            return BeginLeaveGroup(Token, GroupID, callback, asyncState);
        }
        private object[] OnEndLeaveGroup(System.IAsyncResult result)
        {
            string retVal = this.EndLeaveGroup(result);
            return new object[] {
                    retVal};
        }
        private void OnLeaveGroupCompleted(object state)
        {
            if ((this.LeaveGroupCompleted != null))
            {
                System.ServiceModel.ClientBase<SPServiceClassSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<SPServiceClassSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.LeaveGroupCompleted(this, new LeaveGroupCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        public void LeaveGroupAsync(string Token, int GroupID)
        {
            this.LeaveGroupAsync(Token, GroupID, null);
        }
        public void LeaveGroupAsync(string Token, int GroupID, object userState)
        {
            if ((this.onBeginLeaveGroupDelegate == null))
            {
                this.onBeginLeaveGroupDelegate = new System.ServiceModel.ClientBase<SPServiceClassSoap>.BeginOperationDelegate(this.OnBeginLeaveGroup);
            }
            if ((this.onEndLeaveGroupDelegate == null))
            {
                this.onEndLeaveGroupDelegate = new System.ServiceModel.ClientBase<SPServiceClassSoap>.EndOperationDelegate(this.OnEndLeaveGroup);
            }
            if ((this.onLeaveGroupCompletedDelegate == null))
            {
                this.onLeaveGroupCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnLeaveGroupCompleted);
            }
            base.InvokeAsync(this.onBeginLeaveGroupDelegate, new object[] {
                        Token,
                        GroupID}, this.onEndLeaveGroupDelegate, this.onLeaveGroupCompletedDelegate, userState);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult SPServiceClassSoap.BeginYourData(YourDataRequest request, System.AsyncCallback callback, object asyncState)
        {
            return base.Channel.BeginYourData(request, callback, asyncState);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private System.IAsyncResult BeginYourData(string Token, System.DateTime fromDate, System.DateTime toDate, System.AsyncCallback callback, object asyncState)
        {
            YourDataRequest inValue = new YourDataRequest();
            inValue.Body = new YourDataRequestBody();
            inValue.Body.Token = Token;
            inValue.Body.fromDate = fromDate;
            inValue.Body.toDate = toDate;
            return ((SPServiceClassSoap)(this)).BeginYourData(inValue, callback, asyncState);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        YourDataResponse SPServiceClassSoap.EndYourData(System.IAsyncResult result)
        {
            return base.Channel.EndYourData(result);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private string EndYourData(System.IAsyncResult result)
        {
            YourDataResponse retVal = ((SPServiceClassSoap)(this)).EndYourData(result);
            return retVal.Body.YourDataResult;
        }
        private System.IAsyncResult OnBeginYourData(object[] inValues, System.AsyncCallback callback, object asyncState)
        {
            string Token = ((string)(inValues[0]));
            System.DateTime fromDate = ((System.DateTime)(inValues[1]));
            System.DateTime toDate = ((System.DateTime)(inValues[2]));
            return BeginYourData(Token, fromDate, toDate, callback, asyncState);
        }
        private object[] OnEndYourData(System.IAsyncResult result)
        {
            string retVal = this.EndYourData(result);
            return new object[] {
                    retVal};
        }
        private void OnYourDataCompleted(object state)
        {
            if ((this.YourDataCompleted != null))
            {
                System.ServiceModel.ClientBase<SPServiceClassSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<SPServiceClassSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.YourDataCompleted(this, new YourDataCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        public void YourDataAsync(string Token, System.DateTime fromDate, System.DateTime toDate)
        {
            this.YourDataAsync(Token, fromDate, toDate, null);
        }
        public void YourDataAsync(string Token, System.DateTime fromDate, System.DateTime toDate, object userState)
        {
            if ((this.onBeginYourDataDelegate == null))
            {
                this.onBeginYourDataDelegate = new System.ServiceModel.ClientBase<SPServiceClassSoap>.BeginOperationDelegate(this.OnBeginYourData);
            }
            if ((this.onEndYourDataDelegate == null))
            {
                this.onEndYourDataDelegate = new System.ServiceModel.ClientBase<SPServiceClassSoap>.EndOperationDelegate(this.OnEndYourData);
            }
            if ((this.onYourDataCompletedDelegate == null))
            {
                this.onYourDataCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnYourDataCompleted);
            }
            base.InvokeAsync(this.onBeginYourDataDelegate, new object[] {
                        Token,
                        fromDate,
                        toDate}, this.onEndYourDataDelegate, this.onYourDataCompletedDelegate, userState);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult SPServiceClassSoap.BeginRewardPoints(RewardPointsRequest request, System.AsyncCallback callback, object asyncState)
        {
            return base.Channel.BeginRewardPoints(request, callback, asyncState);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private System.IAsyncResult BeginRewardPoints(string Token, System.AsyncCallback callback, object asyncState)
        {
            RewardPointsRequest inValue = new RewardPointsRequest();
            inValue.Body = new RewardPointsRequestBody();
            inValue.Body.Token = Token;
            return ((SPServiceClassSoap)(this)).BeginRewardPoints(inValue, callback, asyncState);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RewardPointsResponse SPServiceClassSoap.EndRewardPoints(System.IAsyncResult result)
        {
            return base.Channel.EndRewardPoints(result);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private string EndRewardPoints(System.IAsyncResult result)
        {
            RewardPointsResponse retVal = ((SPServiceClassSoap)(this)).EndRewardPoints(result);
            return retVal.Body.RewardPointsResult;
        }
        private System.IAsyncResult OnBeginRewardPoints(object[] inValues, System.AsyncCallback callback, object asyncState)
        {
            string Token = ((string)(inValues[0]));
            return BeginRewardPoints(Token, callback, asyncState);
        }
        private object[] OnEndRewardPoints(System.IAsyncResult result)
        {
            string retVal = this.EndRewardPoints(result);
            return new object[] {
                    retVal};
        }
        private void OnRewardPointsCompleted(object state)
        {
            if ((this.RewardPointsCompleted != null))
            {
                System.ServiceModel.ClientBase<SPServiceClassSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<SPServiceClassSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.RewardPointsCompleted(this, new RewardPointsCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        public void RewardPointsAsync(string Token)
        {
            this.RewardPointsAsync(Token, null);
        }
        public void RewardPointsAsync(string Token, object userState)
        {
            if ((this.onBeginRewardPointsDelegate == null))
            {
                this.onBeginRewardPointsDelegate = new System.ServiceModel.ClientBase<SPServiceClassSoap>.BeginOperationDelegate(this.OnBeginRewardPoints);
            }
            if ((this.onEndRewardPointsDelegate == null))
            {
                this.onEndRewardPointsDelegate = new System.ServiceModel.ClientBase<SPServiceClassSoap>.EndOperationDelegate(this.OnEndRewardPoints);
            }
            if ((this.onRewardPointsCompletedDelegate == null))
            {
                this.onRewardPointsCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnRewardPointsCompleted);
            }
            base.InvokeAsync(this.onBeginRewardPointsDelegate, new object[] {
                        Token}, this.onEndRewardPointsDelegate, this.onRewardPointsCompletedDelegate, userState);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult SPServiceClassSoap.BeginDonateRewards(DonateRewardsRequest request, System.AsyncCallback callback, object asyncState)
        {
            return base.Channel.BeginDonateRewards(request, callback, asyncState);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private System.IAsyncResult BeginDonateRewards(string Token, int GroupID, int DonatedPoints, System.AsyncCallback callback, object asyncState)
        {
            DonateRewardsRequest inValue = new DonateRewardsRequest();
            inValue.Body = new DonateRewardsRequestBody();
            inValue.Body.Token = Token;
            inValue.Body.GroupID = GroupID;
            inValue.Body.DonatedPoints = DonatedPoints;
            return ((SPServiceClassSoap)(this)).BeginDonateRewards(inValue, callback, asyncState);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DonateRewardsResponse SPServiceClassSoap.EndDonateRewards(System.IAsyncResult result)
        {
            return base.Channel.EndDonateRewards(result);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private string EndDonateRewards(System.IAsyncResult result)
        {
            DonateRewardsResponse retVal = ((SPServiceClassSoap)(this)).EndDonateRewards(result);
            return retVal.Body.DonateRewardsResult;
        }
        private System.IAsyncResult OnBeginDonateRewards(object[] inValues, System.AsyncCallback callback, object asyncState)
        {
            string Token = ((string)(inValues[0]));
            int GroupID = ((int)(inValues[1]));
            int DonatedPoints = ((int)(inValues[2]));
            return BeginDonateRewards(Token, GroupID, DonatedPoints, callback, asyncState);
        }
        private object[] OnEndDonateRewards(System.IAsyncResult result)
        {
            string retVal = this.EndDonateRewards(result);
            return new object[] {
                    retVal};
        }
        private void OnDonateRewardsCompleted(object state)
        {
            if ((this.DonateRewardsCompleted != null))
            {
                System.ServiceModel.ClientBase<SPServiceClassSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<SPServiceClassSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.DonateRewardsCompleted(this, new DonateRewardsCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        public void DonateRewardsAsync(string Token, int GroupID, int DonatedPoints)
        {
            this.DonateRewardsAsync(Token, GroupID, DonatedPoints, null);
        }
        public void DonateRewardsAsync(string Token, int GroupID, int DonatedPoints, object userState)
        {
            if ((this.onBeginDonateRewardsDelegate == null))
            {
                this.onBeginDonateRewardsDelegate = new System.ServiceModel.ClientBase<SPServiceClassSoap>.BeginOperationDelegate(this.OnBeginDonateRewards);
            }
            if ((this.onEndDonateRewardsDelegate == null))
            {
                this.onEndDonateRewardsDelegate = new System.ServiceModel.ClientBase<SPServiceClassSoap>.EndOperationDelegate(this.OnEndDonateRewards);
            }
            if ((this.onDonateRewardsCompletedDelegate == null))
            {
                this.onDonateRewardsCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnDonateRewardsCompleted);
            }
            base.InvokeAsync(this.onBeginDonateRewardsDelegate, new object[] {
                        Token,
                        GroupID,
                        DonatedPoints}, this.onEndDonateRewardsDelegate, this.onDonateRewardsCompletedDelegate, userState);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult SPServiceClassSoap.BeginGetGroupMessages(GetGroupMessagesRequest request, System.AsyncCallback callback, object asyncState)
        {
            return base.Channel.BeginGetGroupMessages(request, callback, asyncState);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private System.IAsyncResult BeginGetGroupMessages(string Token, int GroupID, System.DateTime SinceDate, System.AsyncCallback callback, object asyncState)
        {
            GetGroupMessagesRequest inValue = new GetGroupMessagesRequest();
            inValue.Body = new GetGroupMessagesRequestBody();
            inValue.Body.Token = Token;
            inValue.Body.GroupID = GroupID;
            inValue.Body.SinceDate = SinceDate;
            return ((SPServiceClassSoap)(this)).BeginGetGroupMessages(inValue, callback, asyncState);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetGroupMessagesResponse SPServiceClassSoap.EndGetGroupMessages(System.IAsyncResult result)
        {
            return base.Channel.EndGetGroupMessages(result);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private string EndGetGroupMessages(System.IAsyncResult result)
        {
            GetGroupMessagesResponse retVal = ((SPServiceClassSoap)(this)).EndGetGroupMessages(result);
            return retVal.Body.GetGroupMessagesResult;
        }
        private System.IAsyncResult OnBeginGetGroupMessages(object[] inValues, System.AsyncCallback callback, object asyncState)
        {
            string Token = ((string)(inValues[0]));
            int GroupID = ((int)(inValues[1]));
            System.DateTime SinceDate = ((System.DateTime)(inValues[2]));
            return BeginGetGroupMessages(Token, GroupID, SinceDate, callback, asyncState);
        }
        private object[] OnEndGetGroupMessages(System.IAsyncResult result)
        {
            string retVal = this.EndGetGroupMessages(result);
            return new object[] {
                    retVal};
        }
        private void OnGetGroupMessagesCompleted(object state)
        {
            if ((this.GetGroupMessagesCompleted != null))
            {
                System.ServiceModel.ClientBase<SPServiceClassSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<SPServiceClassSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.GetGroupMessagesCompleted(this, new GetGroupMessagesCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        public void GetGroupMessagesAsync(string Token, int GroupID, System.DateTime SinceDate)
        {
            this.GetGroupMessagesAsync(Token, GroupID, SinceDate, null);
        }
        public void GetGroupMessagesAsync(string Token, int GroupID, System.DateTime SinceDate, object userState)
        {
            if ((this.onBeginGetGroupMessagesDelegate == null))
            {
                this.onBeginGetGroupMessagesDelegate = new System.ServiceModel.ClientBase<SPServiceClassSoap>.BeginOperationDelegate(this.OnBeginGetGroupMessages);
            }
            if ((this.onEndGetGroupMessagesDelegate == null))
            {
                this.onEndGetGroupMessagesDelegate = new System.ServiceModel.ClientBase<SPServiceClassSoap>.EndOperationDelegate(this.OnEndGetGroupMessages);
            }
            if ((this.onGetGroupMessagesCompletedDelegate == null))
            {
                this.onGetGroupMessagesCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetGroupMessagesCompleted);
            }
            base.InvokeAsync(this.onBeginGetGroupMessagesDelegate, new object[] {
                        Token,
                        GroupID,
                        SinceDate}, this.onEndGetGroupMessagesDelegate, this.onGetGroupMessagesCompletedDelegate, userState);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult SPServiceClassSoap.BeginGetUserMessages(GetUserMessagesRequest request, System.AsyncCallback callback, object asyncState)
        {
            return base.Channel.BeginGetUserMessages(request, callback, asyncState);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private System.IAsyncResult BeginGetUserMessages(string Token, System.DateTime SinceDate, System.AsyncCallback callback, object asyncState)
        {
            GetUserMessagesRequest inValue = new GetUserMessagesRequest();
            inValue.Body = new GetUserMessagesRequestBody();
            inValue.Body.Token = Token;
            inValue.Body.SinceDate = SinceDate;
            return ((SPServiceClassSoap)(this)).BeginGetUserMessages(inValue, callback, asyncState);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetUserMessagesResponse SPServiceClassSoap.EndGetUserMessages(System.IAsyncResult result)
        {
            return base.Channel.EndGetUserMessages(result);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private string EndGetUserMessages(System.IAsyncResult result)
        {
            GetUserMessagesResponse retVal = ((SPServiceClassSoap)(this)).EndGetUserMessages(result);
            return retVal.Body.GetUserMessagesResult;
        }
        private System.IAsyncResult OnBeginGetUserMessages(object[] inValues, System.AsyncCallback callback, object asyncState)
        {
            string Token = ((string)(inValues[0]));
            System.DateTime SinceDate = ((System.DateTime)(inValues[1]));
            return BeginGetUserMessages(Token, SinceDate, callback, asyncState);
        }
        private object[] OnEndGetUserMessages(System.IAsyncResult result)
        {
            string retVal = this.EndGetUserMessages(result);
            return new object[] {
                    retVal};
        }
        private void OnGetUserMessagesCompleted(object state)
        {
            if ((this.GetUserMessagesCompleted != null))
            {
                System.ServiceModel.ClientBase<SPServiceClassSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<SPServiceClassSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.GetUserMessagesCompleted(this, new GetUserMessagesCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        public void GetUserMessagesAsync(string Token, System.DateTime SinceDate)
        {
            this.GetUserMessagesAsync(Token, SinceDate, null);
        }
        public void GetUserMessagesAsync(string Token, System.DateTime SinceDate, object userState)
        {
            if ((this.onBeginGetUserMessagesDelegate == null))
            {
                this.onBeginGetUserMessagesDelegate = new System.ServiceModel.ClientBase<SPServiceClassSoap>.BeginOperationDelegate(this.OnBeginGetUserMessages);
            }
            if ((this.onEndGetUserMessagesDelegate == null))
            {
                this.onEndGetUserMessagesDelegate = new System.ServiceModel.ClientBase<SPServiceClassSoap>.EndOperationDelegate(this.OnEndGetUserMessages);
            }
            if ((this.onGetUserMessagesCompletedDelegate == null))
            {
                this.onGetUserMessagesCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetUserMessagesCompleted);
            }
            base.InvokeAsync(this.onBeginGetUserMessagesDelegate, new object[] {
                        Token,
                        SinceDate}, this.onEndGetUserMessagesDelegate, this.onGetUserMessagesCompletedDelegate, userState);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult SPServiceClassSoap.BeginGetMessageComments(GetMessageCommentsRequest request, System.AsyncCallback callback, object asyncState)
        {
            return base.Channel.BeginGetMessageComments(request, callback, asyncState);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private System.IAsyncResult BeginGetMessageComments(string Token, int MessageID, System.DateTime SinceDate, System.AsyncCallback callback, object asyncState)
        {
            GetMessageCommentsRequest inValue = new GetMessageCommentsRequest();
            inValue.Body = new GetMessageCommentsRequestBody();
            inValue.Body.Token = Token;
            inValue.Body.MessageID = MessageID;
            inValue.Body.SinceDate = SinceDate;
            return ((SPServiceClassSoap)(this)).BeginGetMessageComments(inValue, callback, asyncState);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetMessageCommentsResponse SPServiceClassSoap.EndGetMessageComments(System.IAsyncResult result)
        {
            return base.Channel.EndGetMessageComments(result);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private string EndGetMessageComments(System.IAsyncResult result)
        {
            GetMessageCommentsResponse retVal = ((SPServiceClassSoap)(this)).EndGetMessageComments(result);
            return retVal.Body.GetMessageCommentsResult;
        }
        private System.IAsyncResult OnBeginGetMessageComments(object[] inValues, System.AsyncCallback callback, object asyncState)
        {
            string Token = ((string)(inValues[0]));
            int MessageID = ((int)(inValues[1]));
            System.DateTime SinceDate = ((System.DateTime)(inValues[2]));
            return BeginGetMessageComments(Token, MessageID, SinceDate, callback, asyncState);
        }
        private object[] OnEndGetMessageComments(System.IAsyncResult result)
        {
            string retVal = this.EndGetMessageComments(result);
            return new object[] {
                    retVal};
        }
        private void OnGetMessageCommentsCompleted(object state)
        {
            if ((this.GetMessageCommentsCompleted != null))
            {
                System.ServiceModel.ClientBase<SPServiceClassSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<SPServiceClassSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.GetMessageCommentsCompleted(this, new GetMessageCommentsCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        public void GetMessageCommentsAsync(string Token, int MessageID, System.DateTime SinceDate)
        {
            this.GetMessageCommentsAsync(Token, MessageID, SinceDate, null);
        }
        public void GetMessageCommentsAsync(string Token, int MessageID, System.DateTime SinceDate, object userState)
        {
            if ((this.onBeginGetMessageCommentsDelegate == null))
            {
                this.onBeginGetMessageCommentsDelegate = new System.ServiceModel.ClientBase<SPServiceClassSoap>.BeginOperationDelegate(this.OnBeginGetMessageComments);
            }
            if ((this.onEndGetMessageCommentsDelegate == null))
            {
                this.onEndGetMessageCommentsDelegate = new System.ServiceModel.ClientBase<SPServiceClassSoap>.EndOperationDelegate(this.OnEndGetMessageComments);
            }
            if ((this.onGetMessageCommentsCompletedDelegate == null))
            {
                this.onGetMessageCommentsCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetMessageCommentsCompleted);
            }
            base.InvokeAsync(this.onBeginGetMessageCommentsDelegate, new object[] {
                        Token,
                        MessageID,
                        SinceDate}, this.onEndGetMessageCommentsDelegate, this.onGetMessageCommentsCompletedDelegate, userState);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult SPServiceClassSoap.BeginMessageSubmit(MessageSubmitRequest request, System.AsyncCallback callback, object asyncState)
        {
            return base.Channel.BeginMessageSubmit(request, callback, asyncState);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private System.IAsyncResult BeginMessageSubmit(string Token, string GroupID, string MessageText, string ImageBASE64, int ParentID, System.AsyncCallback callback, object asyncState)
        {
            MessageSubmitRequest inValue = new MessageSubmitRequest();
            inValue.Body = new MessageSubmitRequestBody();
            inValue.Body.Token = Token;
            inValue.Body.GroupID = GroupID;
            inValue.Body.MessageText = MessageText;
            inValue.Body.ImageBASE64 = ImageBASE64;
            inValue.Body.ParentID = ParentID;
            return ((SPServiceClassSoap)(this)).BeginMessageSubmit(inValue, callback, asyncState);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        MessageSubmitResponse SPServiceClassSoap.EndMessageSubmit(System.IAsyncResult result)
        {
            return base.Channel.EndMessageSubmit(result);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private string EndMessageSubmit(System.IAsyncResult result)
        {
            MessageSubmitResponse retVal = ((SPServiceClassSoap)(this)).EndMessageSubmit(result);
            return retVal.Body.MessageSubmitResult;
        }
        private System.IAsyncResult OnBeginMessageSubmit(object[] inValues, System.AsyncCallback callback, object asyncState)
        {
            string Token = ((string)(inValues[0]));
            string GroupID = ((string)(inValues[1]));
            string MessageText = ((string)(inValues[2]));
            string ImageBASE64 = ((string)(inValues[3]));
            int ParentID = ((int)(inValues[4]));
            return BeginMessageSubmit(Token, GroupID, MessageText, ImageBASE64, ParentID, callback, asyncState);
        }
        private object[] OnEndMessageSubmit(System.IAsyncResult result)
        {
            string retVal = this.EndMessageSubmit(result);
            return new object[] {
                    retVal};
        }
        private void OnMessageSubmitCompleted(object state)
        {
            if ((this.MessageSubmitCompleted != null))
            {
                System.ServiceModel.ClientBase<SPServiceClassSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<SPServiceClassSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.MessageSubmitCompleted(this, new MessageSubmitCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        public void MessageSubmitAsync(string Token, string GroupID, string MessageText, string ImageBASE64, int ParentID)
        {
            this.MessageSubmitAsync(Token, GroupID, MessageText, ImageBASE64, ParentID, null);
        }
        public void MessageSubmitAsync(string Token, string GroupID, string MessageText, string ImageBASE64, int ParentID, object userState)
        {
            if ((this.onBeginMessageSubmitDelegate == null))
            {
                this.onBeginMessageSubmitDelegate = new System.ServiceModel.ClientBase<SPServiceClassSoap>.BeginOperationDelegate(this.OnBeginMessageSubmit);
            }
            if ((this.onEndMessageSubmitDelegate == null))
            {
                this.onEndMessageSubmitDelegate = new System.ServiceModel.ClientBase<SPServiceClassSoap>.EndOperationDelegate(this.OnEndMessageSubmit);
            }
            if ((this.onMessageSubmitCompletedDelegate == null))
            {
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
        System.IAsyncResult SPServiceClassSoap.BeginGetPublishedAdventures(GetPublishedAdventuresRequest request, System.AsyncCallback callback, object asyncState)
        {
            return base.Channel.BeginGetPublishedAdventures(request, callback, asyncState);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private System.IAsyncResult BeginGetPublishedAdventures(string Token, System.AsyncCallback callback, object asyncState)
        {
            GetPublishedAdventuresRequest inValue = new GetPublishedAdventuresRequest();
            inValue.Body = new GetPublishedAdventuresRequestBody();
            inValue.Body.Token = Token;
            return ((SPServiceClassSoap)(this)).BeginGetPublishedAdventures(inValue, callback, asyncState);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetPublishedAdventuresResponse SPServiceClassSoap.EndGetPublishedAdventures(System.IAsyncResult result)
        {
            return base.Channel.EndGetPublishedAdventures(result);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private string EndGetPublishedAdventures(System.IAsyncResult result)
        {
            GetPublishedAdventuresResponse retVal = ((SPServiceClassSoap)(this)).EndGetPublishedAdventures(result);
            return retVal.Body.GetPublishedAdventuresResult;
        }
        private System.IAsyncResult OnBeginGetPublishedAdventures(object[] inValues, System.AsyncCallback callback, object asyncState)
        {
            string Token = ((string)(inValues[0]));
            return BeginGetPublishedAdventures(Token, callback, asyncState);
        }
        private object[] OnEndGetPublishedAdventures(System.IAsyncResult result)
        {
            string retVal = this.EndGetPublishedAdventures(result);
            return new object[] {
                    retVal};
        }
        private void OnGetPublishedAdventuresCompleted(object state)
        {
            if ((this.GetPublishedAdventuresCompleted != null))
            {
                System.ServiceModel.ClientBase<SPServiceClassSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<SPServiceClassSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.GetPublishedAdventuresCompleted(this, new GetPublishedAdventuresCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        public void GetPublishedAdventuresAsync(string Token)
        {
            this.GetPublishedAdventuresAsync(Token, null);
        }
        public void GetPublishedAdventuresAsync(string Token, object userState)
        {
            if ((this.onBeginGetPublishedAdventuresDelegate == null))
            {
                this.onBeginGetPublishedAdventuresDelegate = new System.ServiceModel.ClientBase<SPServiceClassSoap>.BeginOperationDelegate(this.OnBeginGetPublishedAdventures);
            }
            if ((this.onEndGetPublishedAdventuresDelegate == null))
            {
                this.onEndGetPublishedAdventuresDelegate = new System.ServiceModel.ClientBase<SPServiceClassSoap>.EndOperationDelegate(this.OnEndGetPublishedAdventures);
            }
            if ((this.onGetPublishedAdventuresCompletedDelegate == null))
            {
                this.onGetPublishedAdventuresCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetPublishedAdventuresCompleted);
            }
            base.InvokeAsync(this.onBeginGetPublishedAdventuresDelegate, new object[] {
                        Token}, this.onEndGetPublishedAdventuresDelegate, this.onGetPublishedAdventuresCompletedDelegate, userState);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult SPServiceClassSoap.BeginGetAdventureRoute(GetAdventureRouteRequest request, System.AsyncCallback callback, object asyncState)
        {
            return base.Channel.BeginGetAdventureRoute(request, callback, asyncState);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private System.IAsyncResult BeginGetAdventureRoute(string Token, int AdventureID, System.AsyncCallback callback, object asyncState)
        {
            GetAdventureRouteRequest inValue = new GetAdventureRouteRequest();
            inValue.Body = new GetAdventureRouteRequestBody();
            inValue.Body.Token = Token;
            inValue.Body.AdventureID = AdventureID;
            return ((SPServiceClassSoap)(this)).BeginGetAdventureRoute(inValue, callback, asyncState);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetAdventureRouteResponse SPServiceClassSoap.EndGetAdventureRoute(System.IAsyncResult result)
        {
            return base.Channel.EndGetAdventureRoute(result);
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        private string EndGetAdventureRoute(System.IAsyncResult result)
        {
            GetAdventureRouteResponse retVal = ((SPServiceClassSoap)(this)).EndGetAdventureRoute(result);
            return retVal.Body.GetAdventureRouteResult;
        }
        private System.IAsyncResult OnBeginGetAdventureRoute(object[] inValues, System.AsyncCallback callback, object asyncState)
        {
            string Token = ((string)(inValues[0]));
            int AdventureID = ((int)(inValues[1]));
            return BeginGetAdventureRoute(Token, AdventureID, callback, asyncState);
        }
        private object[] OnEndGetAdventureRoute(System.IAsyncResult result)
        {
            string retVal = this.EndGetAdventureRoute(result);
            return new object[] {
                    retVal};
        }
        private void OnGetAdventureRouteCompleted(object state)
        {
            if ((this.GetAdventureRouteCompleted != null))
            {
                System.ServiceModel.ClientBase<SPServiceClassSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<SPServiceClassSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.GetAdventureRouteCompleted(this, new GetAdventureRouteCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        public void GetAdventureRouteAsync(string Token, int AdventureID)
        {
            this.GetAdventureRouteAsync(Token, AdventureID, null);
        }
        public void GetAdventureRouteAsync(string Token, int AdventureID, object userState)
        {
            if ((this.onBeginGetAdventureRouteDelegate == null))
            {
                this.onBeginGetAdventureRouteDelegate = new System.ServiceModel.ClientBase<SPServiceClassSoap>.BeginOperationDelegate(this.OnBeginGetAdventureRoute);
            }
            if ((this.onEndGetAdventureRouteDelegate == null))
            {
                this.onEndGetAdventureRouteDelegate = new System.ServiceModel.ClientBase<SPServiceClassSoap>.EndOperationDelegate(this.OnEndGetAdventureRoute);
            }
            if ((this.onGetAdventureRouteCompletedDelegate == null))
            {
                this.onGetAdventureRouteCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetAdventureRouteCompleted);
            }
            base.InvokeAsync(this.onBeginGetAdventureRouteDelegate, new object[] {
                        Token,
                        AdventureID}, this.onEndGetAdventureRouteDelegate, this.onGetAdventureRouteCompletedDelegate, userState);
        }

        private System.IAsyncResult OnBeginOpen(object[] inValues, System.AsyncCallback callback, object asyncState)
        {
            return ((System.ServiceModel.ICommunicationObject)(this)).BeginOpen(callback, asyncState);
        }

        private object[] OnEndOpen(System.IAsyncResult result)
        {
            ((System.ServiceModel.ICommunicationObject)(this)).EndOpen(result);
            return null;
        }

        private void OnOpenCompleted(object state)
        {
            if ((this.OpenCompleted != null))
            {
                System.ServiceModel.ClientBase<SPServiceClassSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<SPServiceClassSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.OpenCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }

        public void OpenAsync()
        {
            this.OpenAsync(null);
        }

        public void OpenAsync(object userState)
        {
            if ((this.onBeginOpenDelegate == null))
            {
                this.onBeginOpenDelegate = new System.ServiceModel.ClientBase<SPServiceClassSoap>.BeginOperationDelegate(this.OnBeginOpen);
            }
            if ((this.onEndOpenDelegate == null))
            {
                this.onEndOpenDelegate = new System.ServiceModel.ClientBase<SPServiceClassSoap>.EndOperationDelegate(this.OnEndOpen);
            }
            if ((this.onOpenCompletedDelegate == null))
            {
                this.onOpenCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnOpenCompleted);
            }
            base.InvokeAsync(this.onBeginOpenDelegate, null, this.onEndOpenDelegate, this.onOpenCompletedDelegate, userState);
        }

        private System.IAsyncResult OnBeginClose(object[] inValues, System.AsyncCallback callback, object asyncState)
        {
            return ((System.ServiceModel.ICommunicationObject)(this)).BeginClose(callback, asyncState);
        }

        private object[] OnEndClose(System.IAsyncResult result)
        {
            ((System.ServiceModel.ICommunicationObject)(this)).EndClose(result);
            return null;
        }

        private void OnCloseCompleted(object state)
        {
            if ((this.CloseCompleted != null))
            {
                System.ServiceModel.ClientBase<SPServiceClassSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<SPServiceClassSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.CloseCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }

        public void CloseAsync()
        {
            this.CloseAsync(null);
        }

        public void CloseAsync(object userState)
        {
            if ((this.onBeginCloseDelegate == null))
            {
                this.onBeginCloseDelegate = new System.ServiceModel.ClientBase<SPServiceClassSoap>.BeginOperationDelegate(this.OnBeginClose);
            }
            if ((this.onEndCloseDelegate == null))
            {
                this.onEndCloseDelegate = new System.ServiceModel.ClientBase<SPServiceClassSoap>.EndOperationDelegate(this.OnEndClose);
            }
            if ((this.onCloseCompletedDelegate == null))
            {
                this.onCloseCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnCloseCompleted);
            }
            base.InvokeAsync(this.onBeginCloseDelegate, null, this.onEndCloseDelegate, this.onCloseCompletedDelegate, userState);
        }

        protected override SPServiceClassSoap CreateChannel()
        {
            return new SPServiceClassSoapClientChannel(this);
        }

        private class SPServiceClassSoapClientChannel : ChannelBase<SPServiceClassSoap>, SPServiceClassSoap
        {
            public SPServiceClassSoapClientChannel( ClientBase<SPServiceClassSoap> client) : 
                    base(client)
            {
            }

            public System.IAsyncResult BeginUpdateUser3(UpdateUser3Request request, AsyncCallback callback, object asyncState)
            {
                object[] _args = new object[1];
                _args[0] = request;
                System.IAsyncResult _result = this.BeginInvoke("UpdateUser3", _args, callback, asyncState);
                return _result;
            }

            public UpdateUser3Response EndUpdateUser3(System.IAsyncResult result)
            {
                object[] _args = new object[0];
                UpdateUser3Response _result = ((UpdateUser3Response)(this.EndInvoke("UpdateUser3", _args, result)));
                return _result;
            }

            public System.IAsyncResult BeginGetUserDetails3(GetUserDetails3Request request, AsyncCallback callback, object asyncState)
            {
                object[] _args = new object[1];
                _args[0] = request;
                System.IAsyncResult _result = this.BeginInvoke("GetUserDetails3", _args, callback, asyncState);
                return _result;
            }

            public GetUserDetails3Response EndGetUserDetails3(System.IAsyncResult result)
            {
                object[] _args = new object[0];
                GetUserDetails3Response _result = ((GetUserDetails3Response)(this.EndInvoke("GetUserDetails3", _args, result)));
                return _result;
            }

            public System.IAsyncResult BeginRegisterUser(RegisterUserRequest request, AsyncCallback callback, object asyncState)
            {
                object[] _args = new object[1];
                _args[0] = request;
                System.IAsyncResult _result = this.BeginInvoke("RegisterUser", _args, callback, asyncState);
                return _result;
            }

            public RegisterUserResponse EndRegisterUser(System.IAsyncResult result)
            {
                object[] _args = new object[0];
                RegisterUserResponse _result = ((RegisterUserResponse)(this.EndInvoke("RegisterUser", _args, result)));
                return _result;
            }

            public System.IAsyncResult BeginUserEmailExists(UserEmailExistsRequest request, AsyncCallback callback, object asyncState)
            {
                object[] _args = new object[1];
                _args[0] = request;
                System.IAsyncResult _result = this.BeginInvoke("UserEmailExists", _args, callback, asyncState);
                return _result;
            }

            public UserEmailExistsResponse EndUserEmailExists(System.IAsyncResult result)
            {
                object[] _args = new object[0];
                UserEmailExistsResponse _result = ((UserEmailExistsResponse)(this.EndInvoke("UserEmailExists", _args, result)));
                return _result;
            }

            public System.IAsyncResult BeginValidateId(ValidateIdRequest request, AsyncCallback callback, object asyncState)
            {
                object[] _args = new object[1];
                _args[0] = request;
                System.IAsyncResult _result = this.BeginInvoke("ValidateId", _args, callback, asyncState);
                return _result;
            }

            public ValidateIdResponse EndValidateId(System.IAsyncResult result)
            {
                object[] _args = new object[0];
                ValidateIdResponse _result = ((ValidateIdResponse)(this.EndInvoke("ValidateId", _args, result)));
                return _result;
            }

            public System.IAsyncResult BeginValidateUser(ValidateUserRequest request, AsyncCallback callback, object asyncState)
            {
                object[] _args = new object[1];
                _args[0] = request;
                System.IAsyncResult _result = this.BeginInvoke("ValidateUser", _args, callback, asyncState);
                return _result;
            }

            public ValidateUserResponse EndValidateUser(System.IAsyncResult result)
            {
                object[] _args = new object[0];
                ValidateUserResponse _result = ((ValidateUserResponse)(this.EndInvoke("ValidateUser", _args, result)));
                return _result;
            }

            public System.IAsyncResult BeginUpdateDiary(UpdateDiaryRequest request, AsyncCallback callback, object asyncState)
            {
                object[] _args = new object[1];
                _args[0] = request;
                System.IAsyncResult _result = this.BeginInvoke("UpdateDiary", _args, callback, asyncState);
                return _result;
            }

            public UpdateDiaryResponse EndUpdateDiary(System.IAsyncResult result)
            {
                object[] _args = new object[0];
                UpdateDiaryResponse _result = ((UpdateDiaryResponse)(this.EndInvoke("UpdateDiary", _args, result)));
                return _result;
            }

            public System.IAsyncResult BeginGetFoodDiaryDataDaily(GetFoodDiaryDataDailyRequest request, AsyncCallback callback, object asyncState)
            {
                object[] _args = new object[1];
                _args[0] = request;
                System.IAsyncResult _result = this.BeginInvoke("GetFoodDiaryDataDaily", _args, callback, asyncState);
                return _result;
            }

            public GetFoodDiaryDataDailyResponse EndGetFoodDiaryDataDaily(System.IAsyncResult result)
            {
                object[] _args = new object[0];
                GetFoodDiaryDataDailyResponse _result = ((GetFoodDiaryDataDailyResponse)(this.EndInvoke("GetFoodDiaryDataDaily", _args, result)));
                return _result;
            }

            public System.IAsyncResult BeginUploadData(UploadDataRequest request, AsyncCallback callback, object asyncState)
            {
                object[] _args = new object[1];
                _args[0] = request;
                System.IAsyncResult _result = this.BeginInvoke("UploadData", _args, callback, asyncState);
                return _result;
            }

            public UploadDataResponse EndUploadData(System.IAsyncResult result)
            {
                object[] _args = new object[0];
                UploadDataResponse _result = ((UploadDataResponse)(this.EndInvoke("UploadData", _args, result)));
                return _result;
            }

            public System.IAsyncResult BeginInviteUserToGroup(InviteUserToGroupRequest request, AsyncCallback callback, object asyncState)
            {
                object[] _args = new object[1];
                _args[0] = request;
                System.IAsyncResult _result = this.BeginInvoke("InviteUserToGroup", _args, callback, asyncState);
                return _result;
            }

            public InviteUserToGroupResponse EndInviteUserToGroup(System.IAsyncResult result)
            {
                object[] _args = new object[0];
                InviteUserToGroupResponse _result = ((InviteUserToGroupResponse)(this.EndInvoke("InviteUserToGroup", _args, result)));
                return _result;
            }

            public System.IAsyncResult BeginJoinGroup(JoinGroupRequest request, AsyncCallback callback, object asyncState)
            {
                object[] _args = new object[1];
                _args[0] = request;
                System.IAsyncResult _result = this.BeginInvoke("JoinGroup", _args, callback, asyncState);
                return _result;
            }

            public JoinGroupResponse EndJoinGroup(System.IAsyncResult result)
            {
                object[] _args = new object[0];
                JoinGroupResponse _result = ((JoinGroupResponse)(this.EndInvoke("JoinGroup", _args, result)));
                return _result;
            }

            public System.IAsyncResult BeginGetGroups(GetGroupsRequest request, AsyncCallback callback, object asyncState)
            {
                object[] _args = new object[1];
                _args[0] = request;
                System.IAsyncResult _result = this.BeginInvoke("GetGroups", _args, callback, asyncState);
                return _result;
            }

            public GetGroupsResponse EndGetGroups(System.IAsyncResult result)
            {
                object[] _args = new object[0];
                GetGroupsResponse _result = ((GetGroupsResponse)(this.EndInvoke("GetGroups", _args, result)));
                return _result;
            }

            public System.IAsyncResult BeginGetGroupDataSummary(GetGroupDataSummaryRequest request, AsyncCallback callback, object asyncState)
            {
                object[] _args = new object[1];
                _args[0] = request;
                System.IAsyncResult _result = this.BeginInvoke("GetGroupDataSummary", _args, callback, asyncState);
                return _result;
            }

            public GetGroupDataSummaryResponse EndGetGroupDataSummary(System.IAsyncResult result)
            {
                object[] _args = new object[0];
                GetGroupDataSummaryResponse _result = ((GetGroupDataSummaryResponse)(this.EndInvoke("GetGroupDataSummary", _args, result)));
                return _result;
            }

            public System.IAsyncResult BeginSearchGroups(SearchGroupsRequest request, AsyncCallback callback, object asyncState)
            {
                object[] _args = new object[1];
                _args[0] = request;
                System.IAsyncResult _result = this.BeginInvoke("SearchGroups", _args, callback, asyncState);
                return _result;
            }

            public SearchGroupsResponse EndSearchGroups(System.IAsyncResult result)
            {
                object[] _args = new object[0];
                SearchGroupsResponse _result = ((SearchGroupsResponse)(this.EndInvoke("SearchGroups", _args, result)));
                return _result;
            }

            public System.IAsyncResult BeginCreateGroup(CreateGroupRequest request, AsyncCallback callback, object asyncState)
            {
                object[] _args = new object[1];
                _args[0] = request;
                System.IAsyncResult _result = this.BeginInvoke("CreateGroup", _args, callback, asyncState);
                return _result;
            }

            public CreateGroupResponse EndCreateGroup(System.IAsyncResult result)
            {
                object[] _args = new object[0];
                CreateGroupResponse _result = ((CreateGroupResponse)(this.EndInvoke("CreateGroup", _args, result)));
                return _result;
            }

            public System.IAsyncResult BeginLeaveGroup(LeaveGroupRequest request, AsyncCallback callback, object asyncState)
            {
                object[] _args = new object[1];
                _args[0] = request;
                System.IAsyncResult _result = this.BeginInvoke("LeaveGroup", _args, callback, asyncState);
                return _result;
            }

            public LeaveGroupResponse EndLeaveGroup(System.IAsyncResult result)
            {
                object[] _args = new object[0];
                LeaveGroupResponse _result = ((LeaveGroupResponse)(this.EndInvoke("LeaveGroup", _args, result)));
                return _result;
            }

            public System.IAsyncResult BeginYourData(YourDataRequest request, AsyncCallback callback, object asyncState)
            {
                object[] _args = new object[1];
                _args[0] = request;
                System.IAsyncResult _result = this.BeginInvoke("YourData", _args, callback, asyncState);
                return _result;
            }

            public YourDataResponse EndYourData(System.IAsyncResult result)
            {
                object[] _args = new object[0];
                YourDataResponse _result = ((YourDataResponse)(this.EndInvoke("YourData", _args, result)));
                return _result;
            }

            public System.IAsyncResult BeginRewardPoints(RewardPointsRequest request, AsyncCallback callback, object asyncState)
            {
                object[] _args = new object[1];
                _args[0] = request;
                System.IAsyncResult _result = this.BeginInvoke("RewardPoints", _args, callback, asyncState);
                return _result;
            }

            public RewardPointsResponse EndRewardPoints(System.IAsyncResult result)
            {
                object[] _args = new object[0];
                RewardPointsResponse _result = ((RewardPointsResponse)(this.EndInvoke("RewardPoints", _args, result)));
                return _result;
            }

            public System.IAsyncResult BeginDonateRewards(DonateRewardsRequest request, AsyncCallback callback, object asyncState)
            {
                object[] _args = new object[1];
                _args[0] = request;
                System.IAsyncResult _result = this.BeginInvoke("DonateRewards", _args, callback, asyncState);
                return _result;
            }

            public DonateRewardsResponse EndDonateRewards(System.IAsyncResult result)
            {
                object[] _args = new object[0];
                DonateRewardsResponse _result = ((DonateRewardsResponse)(this.EndInvoke("DonateRewards", _args, result)));
                return _result;
            }

            public System.IAsyncResult BeginGetGroupMessages(GetGroupMessagesRequest request, AsyncCallback callback, object asyncState)
            {
                object[] _args = new object[1];
                _args[0] = request;
                System.IAsyncResult _result = this.BeginInvoke("GetGroupMessages", _args, callback, asyncState);
                return _result;
            }

            public GetGroupMessagesResponse EndGetGroupMessages(System.IAsyncResult result)
            {
                object[] _args = new object[0];
                GetGroupMessagesResponse _result = ((GetGroupMessagesResponse)(this.EndInvoke("GetGroupMessages", _args, result)));
                return _result;
            }

            public System.IAsyncResult BeginGetUserMessages(GetUserMessagesRequest request, AsyncCallback callback, object asyncState)
            {
                object[] _args = new object[1];
                _args[0] = request;
                System.IAsyncResult _result = this.BeginInvoke("GetUserMessages", _args, callback, asyncState);
                return _result;
            }

            public GetUserMessagesResponse EndGetUserMessages(System.IAsyncResult result)
            {
                object[] _args = new object[0];
                GetUserMessagesResponse _result = ((GetUserMessagesResponse)(this.EndInvoke("GetUserMessages", _args, result)));
                return _result;
            }

            public System.IAsyncResult BeginGetMessageComments(GetMessageCommentsRequest request, AsyncCallback callback, object asyncState)
            {
                object[] _args = new object[1];
                _args[0] = request;
                System.IAsyncResult _result = this.BeginInvoke("GetMessageComments", _args, callback, asyncState);
                return _result;
            }

            public GetMessageCommentsResponse EndGetMessageComments(System.IAsyncResult result)
            {
                object[] _args = new object[0];
                GetMessageCommentsResponse _result = ((GetMessageCommentsResponse)(this.EndInvoke("GetMessageComments", _args, result)));
                return _result;
            }

            public System.IAsyncResult BeginMessageSubmit(MessageSubmitRequest request, AsyncCallback callback, object asyncState)
            {
                object[] _args = new object[1];
                _args[0] = request;
                System.IAsyncResult _result = this.BeginInvoke("MessageSubmit", _args, callback, asyncState);
                return _result;
            }

            public MessageSubmitResponse EndMessageSubmit(System.IAsyncResult result)
            {
                object[] _args = new object[0];
                MessageSubmitResponse _result = ((MessageSubmitResponse)(this.EndInvoke("MessageSubmit", _args, result)));
                return _result;
            }

            public System.IAsyncResult BeginGetPublishedAdventures(GetPublishedAdventuresRequest request, AsyncCallback callback, object asyncState)
            {
                object[] _args = new object[1];
                _args[0] = request;
                System.IAsyncResult _result = this.BeginInvoke("GetPublishedAdventures", _args, callback, asyncState);
                return _result;
            }

            public GetPublishedAdventuresResponse EndGetPublishedAdventures(System.IAsyncResult result)
            {
                object[] _args = new object[0];
                GetPublishedAdventuresResponse _result = ((GetPublishedAdventuresResponse)(this.EndInvoke("GetPublishedAdventures", _args, result)));
                return _result;
            }

            public System.IAsyncResult BeginGetAdventureRoute(GetAdventureRouteRequest request, AsyncCallback callback, object asyncState)
            {
                object[] _args = new object[1];
                _args[0] = request;
                System.IAsyncResult _result = this.BeginInvoke("GetAdventureRoute", _args, callback, asyncState);
                return _result;
            }

            public GetAdventureRouteResponse EndGetAdventureRoute(System.IAsyncResult result)
            {
                object[] _args = new object[0];
                GetAdventureRouteResponse _result = ((GetAdventureRouteResponse)(this.EndInvoke("GetAdventureRoute", _args, result)));
                return _result;
            }
        }
    }
}

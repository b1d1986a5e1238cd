/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ServiceModel.ServiceContractAttribute(Namespace="http://activityservice.example", ConfigurationName="SPServiceClassHttpGet")]
public interface SPServiceClassHttpGet {
    
    [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://activityservice.example/SPServiceClassHttpGet/UpdateUser3Request", ReplyAction="http://activityservice.example/SPServiceClassHttpGet/UpdateUser3Response")]
    System.IAsyncResult BeginUpdateUser3(UpdateUser3Request1 request, System.AsyncCallback callback, object asyncState);
    
    UpdateUser3Response1 EndUpdateUser3(System.IAsyncResult result);
    
    [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://activityservice.example/SPServiceClassHttpGet/GetUserDetails3Request", ReplyAction="http://activityservice.example/SPServiceClassHttpGet/GetUserDetails3Response")]
    System.IAsyncResult BeginGetUserDetails3(GetUserDetails3Request1 request, System.AsyncCallback callback, object asyncState);
    
    GetUserDetails3Response1 EndGetUserDetails3(System.IAsyncResult result);
    
    [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://activityservice.example/SPServiceClassHttpGet/RegisterUserRequest", ReplyAction="http://activityservice.example/SPServiceClassHttpGet/RegisterUserResponse")]
    System.IAsyncResult BeginRegisterUser(RegisterUserRequest1 request, System.AsyncCallback callback, object asyncState);
    
    RegisterUserResponse1 EndRegisterUser(System.IAsyncResult result);
    
    [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://activityservice.example/SPServiceClassHttpGet/UserEmailExistsRequest", ReplyAction="http://activityservice.example/SPServiceClassHttpGet/UserEmailExistsResponse")]
    System.IAsyncResult BeginUserEmailExists(UserEmailExistsRequest1 request, System.AsyncCallback callback, object asyncState);
    
    UserEmailExistsResponse1 EndUserEmailExists(System.IAsyncResult result);
    
    [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://activityservice.example/SPServiceClassHttpGet/ValidateIdRequest", ReplyAction="http://activityservice.example/SPServiceClassHttpGet/ValidateIdResponse")]
    System.IAsyncResult BeginValidateId(ValidateIdRequest1 request, System.AsyncCallback callback, object asyncState);
    
    ValidateIdResponse1 EndValidateId(System.IAsyncResult result);
    
    [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://activityservice.example/SPServiceClassHttpGet/ValidateUserRequest", ReplyAction="http://activityservice.example/SPServiceClassHttpGet/ValidateUserResponse")]
    System.IAsyncResult BeginValidateUser(ValidateUserRequest1 request, System.AsyncCallback callback, object asyncState);
    
    ValidateUserResponse1 EndValidateUser(System.IAsyncResult result);
    
    [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://activityservice.example/SPServiceClassHttpGet/UpdateDiaryRequest", ReplyAction="http://activityservice.example/SPServiceClassHttpGet/UpdateDiaryResponse")]
    System.IAsyncResult BeginUpdateDiary(UpdateDiaryRequest1 request, System.AsyncCallback callback, object asyncState);
    
    UpdateDiaryResponse1 EndUpdateDiary(System.IAsyncResult result);
    
    [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://activityservice.example/SPServiceClassHttpGet/GetFoodDiaryDataDailyRequest", ReplyAction="http://activityservice.example/SPServiceClassHttpGet/GetFoodDiaryDataDailyResponse")]
    System.IAsyncResult BeginGetFoodDiaryDataDaily(GetFoodDiaryDataDailyRequest1 request, System.AsyncCallback callback, object asyncState);
    
    GetFoodDiaryDataDailyResponse1 EndGetFoodDiaryDataDaily(System.IAsyncResult result);
    
    [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://activityservice.example/SPServiceClassHttpGet/UploadDataRequest", ReplyAction="http://activityservice.example/SPServiceClassHttpGet/UploadDataResponse")]
    System.IAsyncResult BeginUploadData(UploadDataRequest1 request, System.AsyncCallback callback, object asyncState);
    
    UploadDataResponse1 EndUploadData(System.IAsyncResult result);
    
    [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://activityservice.example/SPServiceClassHttpGet/InviteUserToGroupRequest", ReplyAction="http://activityservice.example/SPServiceClassHttpGet/InviteUserToGroupResponse")]
    System.IAsyncResult BeginInviteUserToGroup(InviteUserToGroupRequest1 request, System.AsyncCallback callback, object asyncState);
    
    InviteUserToGroupResponse1 EndInviteUserToGroup(System.IAsyncResult result);
    
    [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://activityservice.example/SPServiceClassHttpGet/JoinGroupRequest", ReplyAction="http://activityservice.example/SPServiceClassHttpGet/JoinGroupResponse")]
    System.IAsyncResult BeginJoinGroup(JoinGroupRequest1 request, System.AsyncCallback callback, object asyncState);
    
    JoinGroupResponse1 EndJoinGroup(System.IAsyncResult result);
    
    [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://activityservice.example/SPServiceClassHttpGet/GetGroupsRequest", ReplyAction="http://activityservice.example/SPServiceClassHttpGet/GetGroupsResponse")]
    System.IAsyncResult BeginGetGroups(GetGroupsRequest1 request, System.AsyncCallback callback, object asyncState);
    
    GetGroupsResponse1 EndGetGroups(System.IAsyncResult result);
    
    [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://activityservice.example/SPServiceClassHttpGet/GetGroupDataSummaryRequest", ReplyAction="http://activityservice.example/SPServiceClassHttpGet/GetGroupDataSummaryResponse")]
    System.IAsyncResult BeginGetGroupDataSummary(GetGroupDataSummaryRequest1 request, System.AsyncCallback callback, object asyncState);
    
    GetGroupDataSummaryResponse1 EndGetGroupDataSummary(System.IAsyncResult result);
    
    [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://activityservice.example/SPServiceClassHttpGet/SearchGroupsRequest", ReplyAction="http://activityservice.example/SPServiceClassHttpGet/SearchGroupsResponse")]
    System.IAsyncResult BeginSearchGroups(SearchGroupsRequest1 request, System.AsyncCallback callback, object asyncState);
    
    SearchGroupsResponse1 EndSearchGroups(System.IAsyncResult result);
    
    [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://activityservice.example/SPServiceClassHttpGet/CreateGroupRequest", ReplyAction="http://activityservice.example/SPServiceClassHttpGet/CreateGroupResponse")]
    System.IAsyncResult BeginCreateGroup(CreateGroupRequest1 request, System.AsyncCallback callback, object asyncState);
    
    CreateGroupResponse1 EndCreateGroup(System.IAsyncResult result);
    
    [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://activityservice.example/SPServiceClassHttpGet/LeaveGroupRequest", ReplyAction="http://activityservice.example/SPServiceClassHttpGet/LeaveGroupResponse")]
    System.IAsyncResult BeginLeaveGroup(LeaveGroupRequest1 request, System.AsyncCallback callback, object asyncState);
    
    LeaveGroupResponse1 EndLeaveGroup(System.IAsyncResult result);
    
    [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://activityservice.example/SPServiceClassHttpGet/YourDataRequest", ReplyAction="http://activityservice.example/SPServiceClassHttpGet/YourDataResponse")]
    System.IAsyncResult BeginYourData(YourDataRequest1 request, System.AsyncCallback callback, object asyncState);
    
    YourDataResponse1 EndYourData(System.IAsyncResult result);
    
    [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://activityservice.example/SPServiceClassHttpGet/RewardPointsRequest", ReplyAction="http://activityservice.example/SPServiceClassHttpGet/RewardPointsResponse")]
    System.IAsyncResult BeginRewardPoints(RewardPointsRequest1 request, System.AsyncCallback callback, object asyncState);
    
    RewardPointsResponse1 EndRewardPoints(System.IAsyncResult result);
    
    [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://activityservice.example/SPServiceClassHttpGet/DonateRewardsRequest", ReplyAction="http://activityservice.example/SPServiceClassHttpGet/DonateRewardsResponse")]
    System.IAsyncResult BeginDonateRewards(DonateRewardsRequest1 request, System.AsyncCallback callback, object asyncState);
    
    DonateRewardsResponse1 EndDonateRewards(System.IAsyncResult result);
    
    [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://activityservice.example/SPServiceClassHttpGet/GetGroupMessagesRequest", ReplyAction="http://activityservice.example/SPServiceClassHttpGet/GetGroupMessagesResponse")]
    System.IAsyncResult BeginGetGroupMessages(GetGroupMessagesRequest1 request, System.AsyncCallback callback, object asyncState);
    
    GetGroupMessagesResponse1 EndGetGroupMessages(System.IAsyncResult result);
    
    [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://activityservice.example/SPServiceClassHttpGet/GetUserMessagesRequest", ReplyAction="http://activityservice.example/SPServiceClassHttpGet/GetUserMessagesResponse")]
    System.IAsyncResult BeginGetUserMessages(GetUserMessagesRequest1 request, System.AsyncCallback callback, object asyncState);
    
    GetUserMessagesResponse1 EndGetUserMessages(System.IAsyncResult result);
    
    [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://activityservice.example/SPServiceClassHttpGet/GetMessageCommentsRequest", ReplyAction="http://activityservice.example/SPServiceClassHttpGet/GetMessageCommentsResponse")]
    System.IAsyncResult BeginGetMessageComments(GetMessageCommentsRequest1 request, System.AsyncCallback callback, object asyncState);
    
    GetMessageCommentsResponse1 EndGetMessageComments(System.IAsyncResult result);
    
    [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://activityservice.example/SPServiceClassHttpGet/MessageSubmitRequest", ReplyAction="http://activityservice.example/SPServiceClassHttpGet/MessageSubmitResponse")]
    System.IAsyncResult BeginMessageSubmit(MessageSubmitRequest1 request, System.AsyncCallback callback, object asyncState);
    
    MessageSubmitResponse1 EndMessageSubmit(System.IAsyncResult result);
    
    [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://activityservice.example/SPServiceClassHttpGet/GetPublishedAdventuresRequest", ReplyAction="http://activityservice.example/SPServiceClassHttpGet/GetPublishedAdventuresResponse")]
    System.IAsyncResult BeginGetPublishedAdventures(GetPublishedAdventuresRequest1 request, System.AsyncCallback callback, object asyncState);
    
    GetPublishedAdventuresResponse1 EndGetPublishedAdventures(System.IAsyncResult result);
    
    [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://activityservice.example/SPServiceClassHttpGet/GetAdventureRouteRequest", ReplyAction="http://activityservice.example/SPServiceClassHttpGet/GetAdventureRouteResponse")]
    System.IAsyncResult BeginGetAdventureRoute(GetAdventureRouteRequest1 request, System.AsyncCallback callback, object asyncState);
    
    GetAdventureRouteResponse1 EndGetAdventureRoute(System.IAsyncResult result);
}

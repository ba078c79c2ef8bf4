namespace TraceBoard.Models.CloudProxy
{
	/// <summary>
	/// 服务器请求
	/// </summary>
	// Token: 0x0200007D RID: 125
	public enum CloudRequestCommandType
	{
		// Token: 0x040001B6 RID: 438
		GetSid = 100001,
		// Token: 0x040001B8 RID: 440
		UserLogOn,
		// Token: 0x040001BA RID: 442
		CurrentLessionResource,
		// Token: 0x040001BC RID: 444
		GuidanceResource,
		// Token: 0x040001BE RID: 446
		TestingResource,
		// Token: 0x040001C0 RID: 448
		DiscussResource,
		// Token: 0x040001C2 RID: 450
		CurrentHomeworkResource,
		// Token: 0x040001C4 RID: 452
		PreviousHomeworkResource,
		// Token: 0x040001C6 RID: 454
		StudentGuidanceResource,
		// Token: 0x040001C8 RID: 456
		ClassStudents,
		// Token: 0x040001CA RID: 458
		SharedResource,
		// Token: 0x040001CC RID: 460
		FileUploadStatus,
		// Token: 0x040001CE RID: 462
		PushSharedResource,
		// Token: 0x040001D0 RID: 464
		SetClassStatus,
		// Token: 0x040001D2 RID: 466
		GetCloudServer,
		// Token: 0x040001D4 RID: 468
		PrisingStudent,
		// Token: 0x040001D6 RID: 470
		GradeStudent,
		// Token: 0x040001D8 RID: 472
		GradeTeacher,
		// Token: 0x040001DA RID: 474
		TeacherPrivateResource,
		// Token: 0x040001DC RID: 476
		TeacherPrivateQuestion,
		// Token: 0x040001DE RID: 478
		TeacherCloudQuestion,
		// Token: 0x040001E0 RID: 480
		SchoolCloudQuestion = 100041,
		// Token: 0x040001E2 RID: 482
		StudentGuidanceHomework = 100022,
		// Token: 0x040001E4 RID: 484
		StudentHomeworkAnswering,
		// Token: 0x040001E6 RID: 486
		StudentHomeworkAnsweringDetails,
		// Token: 0x040001E8 RID: 488
		GetPointDic,
		// Token: 0x040001EA RID: 490
		UpdatePoint,
		// Token: 0x040001EC RID: 492
		UserLogOnByRuserId = 100044,
		// Token: 0x040001EE RID: 494
		GetLessonidByKPid = 100045,
		// Token: 0x040001F0 RID: 496
		StudentUploadNote = 80008,
		// Token: 0x040001F2 RID: 498
		StudentUploadExaminationAnswer = 80009,
		// Token: 0x040001F4 RID: 500
		StudentUploadActivityResult = 80011,
		// Token: 0x040001F6 RID: 502
		StudentUploadProbeResult = 80014,
		// Token: 0x040001F8 RID: 504
		TeacherNewSubjectInfo = 100028,
		// Token: 0x040001FA RID: 506
		UpdateTeacherNewSubjectInfo,
		// Token: 0x040001FC RID: 508
		TeacherGetClassGroupInfo,
		// Token: 0x040001FE RID: 510
		TeacherGetLessonStatus = 100032,
		// Token: 0x04000200 RID: 512
		TeacherPrivateResourceNew,
		GetMaterial = 1,
		GetMaterialHall = 2,
		GetLessonPlans = 3,
		GetClasses = 4,
		AddHomework = 5,
		GetHomeworks = 6,
		GetHomeworkDetail = 7,
		GetMyHomeworkStatus = 8,
		UploadHomeworkResult = 9,
		GetQuestions = 10,
		GetPrising = 11,
		GetAllColleagues = 12,
		AddShareToTeahers = 13,
		GetSharedToTeachersMaterials = 14,
		GetTeacherShareResources = 15,
		AddResourceToMyMaterial = 16,
		RemoveSharedMaterials = 17,
		NotifyPrisingMessage = 18,
		GetPublicationTypes = 19,
		SetVersionInfo = 20,
		GetVersionInfo = 21,
		GetStudents = 22,
		GetStudentPrising = 23,
		ReceiveQrCode = 24,
		GetMyPersonalLessons = 25,
		AddResourceToPersonalInMaterial = 26,
		LoginBySys = 27,
		GetTeachers = 28
	}
}

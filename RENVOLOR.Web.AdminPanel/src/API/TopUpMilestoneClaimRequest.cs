namespace RENVOLOR.Web.AdminPanel.API;

/// <summary>
/// Структура данных запроса на получение ступени пополнения
/// </summary>
/// <param name="LoginName">Имя пользователя</param>
/// <param name="Password">Пароль</param>
/// <param name="StepId">ID ступени</param>
public sealed record TopUpMilestoneClaimRequest(string LoginName, string Password, string StepId);

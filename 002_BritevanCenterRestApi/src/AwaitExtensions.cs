using Britevan.Center.RestApi.Models.Kernel;
using System.Data;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

/// <summary>
/// MsSQLDatabase, Helper.KullaniciYetkiKontrol, the *Islemler helpers and the controller actions other controllers call are synchronous, while half of the callers
/// await them: awaiting one of these results just takes the value.
/// </summary>
internal static class AwaitExtensions
{
    public static TaskAwaiter<DataTable> GetAwaiter(this DataTable value) => Task.FromResult(value).GetAwaiter();

    public static TaskAwaiter<int> GetAwaiter(this int value) => Task.FromResult(value).GetAwaiter();

    public static TaskAwaiter<bool> GetAwaiter(this bool value) => Task.FromResult(value).GetAwaiter();

    public static TaskAwaiter<string> GetAwaiter(this string value) => Task.FromResult(value).GetAwaiter();

    public static TaskAwaiter<YetkiModel> GetAwaiter(this YetkiModel value) => Task.FromResult(value).GetAwaiter();

    public static TaskAwaiter<decimal> GetAwaiter(this decimal value) => Task.FromResult(value).GetAwaiter();

    public static TaskAwaiter<T> GetAwaiter<T>(this T value) where T : IResult => Task.FromResult(value).GetAwaiter();
}

/*
 * Contract for a command that runs to a success flag, can be cancelled and exposes a numeric
 * result code.
 */
namespace Selnevel.VeinApp.FuncUnit.PremiumMaterial.Main
{
    interface IExecuteCommand
    {
        // 実行
        bool Execute();

        // 中断
        void Cancel();

        // 結果コード
        uint ResultCode { get; }
    }
}

/*
 * Describes one diagnostic entry by header, parameter names, order and group. Value is a delegate,
 * so its text is produced afresh on each call.
 */
using System;

namespace DorsaTra.Modules.MotorProgram.Infrastructure.Models
{
    public class DiagnosticInfoParamter
    {
        public string[] ParamterNames { get; set; }

        public string Header { get; set; }

        public Func<string> Value { get; set; }

        public int Order { get; set; }

        public int GroupId { get; set; }
    }
}

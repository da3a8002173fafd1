#!/usr/bin/env bash
# Builds every project of the solution and runs the tests under Mono (WinForms needs a display).
set -euo pipefail
cd "$(dirname "$0")"
dotnet build CalbeVel.slnx -c Release -nologo -v q
runner="$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')/xunit.runner.console/2.9.3/tools/net452/xunit.console.exe"
xvfb-run -a mono "$runner" tests/bin/Release/net48/CalbeVel.Tests.dll -noshadow "$@"

#!/usr/bin/env bash
# Builds the whole solution and runs every test: the .NET tests with dotnet test, the net48 tests
# under Mono and Xvfb with the xunit console runner.
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
dotnet build GalsaZa.sln -c Release
dotnet test tests/GalsaZa.Tests/GalsaZa.Tests.csproj -c Release --no-build
packages=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
xvfb-run -a mono "$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" \
    tests/GalsaZa.Mono.Tests/bin/Release/net48/GalsaZa.Mono.Tests.dll

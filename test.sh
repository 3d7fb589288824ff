#!/usr/bin/env bash
# Builds the whole solution and runs every test.
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
dotnet build GalsaZa.sln -c Release
dotnet test tests/GalsaZa.Tests/GalsaZa.Tests.csproj -c Release --no-build

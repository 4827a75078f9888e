#!/usr/bin/env bash
# Restores, builds the solution and runs all tests under Mono.
# Last line: "N passed, N failed" from the runner's totals; exits non-zero on any failure.
set -uo pipefail
cd "$(dirname "$0")"
dotnet build AldaLio.sln -c Release -nologo -v q || { echo "0 passed, 1 failed"; exit 1; }
mkdir -p build
runner=$(ls ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
mono "$runner" tests/AldaLio.Tests/bin/Release/net48/AldaLio.Tests.dll -noappdomain -noshadow -nologo | tee build/test-output.txt
status=${PIPESTATUS[0]}
totals=$(grep -E '^=== TEST EXECUTION SUMMARY ===' -A5 build/test-output.txt | grep -oE 'Total: [0-9]+, Errors: [0-9]+, Failed: [0-9]+, Skipped: [0-9]+' | tail -1)
total=$(echo "$totals" | sed -E 's/Total: ([0-9]+).*/\1/'); errors=$(echo "$totals" | sed -E 's/.*Errors: ([0-9]+).*/\1/')
failed=$(echo "$totals" | sed -E 's/.*Failed: ([0-9]+).*/\1/'); skipped=$(echo "$totals" | sed -E 's/.*Skipped: ([0-9]+).*/\1/')
[ -n "$totals" ] || { echo "0 passed, 1 failed"; exit 1; }
echo "$((total - failed - skipped)) passed, $((failed + errors)) failed"
[ "$status" -eq 0 ] && [ "$((failed + errors))" -eq 0 ]
